/*
 * Shows a time-limited purchase offer tied to a GGAlarmClock. Show stores the clock, sets the
 * timer totals, fills labels and icons through SetUpValuesForOffer and logs a "click" funnel
 * event. Update counts the timer down each frame and hides the modal when it runs out. Close and
 * purchase log their own funnel events, and purchase starts the IAP for the clock's pack. The
 * static Event_PurchaseSuccess shows the success dialog from a clock alone, with the same
 * {SLEEPBONUS} substitution as the offer.
 */
using UnityEngine;
using I2.Loc;
using BrataRen.MergeDragons;

public class Modal_TimedBonus : MonoBehaviour
{
	private enum BonusItemPriceTypeID
	{
		UNSET = 0,
		IAP = 1,
		GEMS = 2,
	}

	private enum TimedBonusType
	{
		ALARM,
	}

	public Component_NGUI_UITransition		m_transitioner;
	public UILabel							m_label_header;
	public UILabel 							m_label_body;
	public UILabel							m_label_objectLevel;
	public UILabel 							m_label_timer_time;
	public UILabel							m_label_buttonHeader;
	public UILabel							m_label_cost;
	public UISlider 						m_progressMeter;
	public Component_NGUI_DrawnObjectIcon 	m_drawnIcon_Gems;
	public Component_NGUI_DrawnObjectIcon 	m_drawnIcon_BonusObject;
	public GameObject						m_discountBadge;
	public UILabel							m_discountAmount;
	
	/// <summary>
	/// Both values default to 180 seconds and are overwritten by Show.
	/// </summary>
	private float m_totalSecondsStartedWith = 180; // 3 mins
	private float m_timeLeftSeconds = 180; // 3 mins
	private GGAlarmClock alarmClock;

	// Use this for initialization
	void Start () 
	{

	} // end Start()


	public void Show(GGAlarmClock alarmClock, float timeRemaining)
	{
		// A null clock returns before any field changes, so the modal stays hidden and keeps any
		// earlier clock.
		if( alarmClock == null ) {
			return;
		}
		
		this.alarmClock = alarmClock;
		// The total comes from the clock's timeout and the remaining time is passed in separately,
		// so the offer can open partway through; 90 seconds left of 180 puts the meter at 0.5.
		m_totalSecondsStartedWith = alarmClock.timeout;
		m_timeLeftSeconds = timeRemaining;

		// Set up the offer to be appropriate
		SetUpValuesForOffer();

		// Show the modal
		m_transitioner.Show();
			
		// SFX
		Singleton<AudioManager>.Instance.Play( Singleton<AudioManager>.Instance.SFX_OpenSpecialMenu, 1f );

		// Track click
		GGAnalyticsHelper.SendAlarmFunnelEvent( "click", alarmClock.id, alarmClock.attachedDrawnObjectGuid );
	} // end Show()
	

	private void SetUpValuesForOffer()
	{
		// With priceType set to IAP, the gem icon block below is skipped and only the bonus object
		// icon is built.
		var priceType = BonusItemPriceTypeID.IAP;
		string bonusObjDefID = "Alarm_Bonus_0";
		string bonusObjIconDefID = "Alarm_Bonus_1";
		string body = "Dialogs/TimedBonus_Alarm_Offer_Body";
		string buttonText = "Dialogs/TimedBonus_Alarm_Offer_ButtonLabel";
		var discount = alarmClock.discount;
		var premPackDef = PremiumCurrencyPackDefinition.DefinitionMap[alarmClock.iapId];
		var cost = premPackDef.LocalizedCost;
		var bonusType = TimedBonusType.ALARM;

		// Other prefabs
		var bonusObjDef = MatchObjectDefinition.Definitions[bonusObjDefID];
		
		// Header
		m_label_header.text = bonusObjDef.Name;

		// Drawn Icons
		m_label_body.text = TryDoStringSubstitutions( I2.Loc.ScriptLocalization.Get( body ), bonusType, alarmClock );
		m_label_objectLevel.text = bonusObjDef.GetVisibleLevelText();
		m_label_buttonHeader.text = I2.Loc.ScriptLocalization.Get( buttonText );
		m_label_cost.text = cost;
		// A discount of 20 shows "-20%"; the badge is hidden when the discount is 0 or less.
		m_discountAmount.text = "-" + discount + "%";
		m_discountBadge.SetActive( discount > 0 );

		if( priceType == BonusItemPriceTypeID.GEMS )
		{
			DrawnObject.CreateIcon_ForNGUI( PrefabDB.GetPrefab( "Premium_1_Root" ), m_drawnIcon_Gems, false );
		}
		
		DrawnObject.CreateIcon_ForNGUI( PrefabDB.GetPrefab( bonusObjIconDefID ), m_drawnIcon_BonusObject, false );
	} // end SetUpValuesForOffer()

	private static string TryDoStringSubstitutions( string text, TimedBonusType bonusType, GGAlarmClock alarmClock ) {
		if( bonusType == TimedBonusType.ALARM )
		{
			int bonusSleepReductionBase = GGAlarmClockManager.GetSleepReduction();
			int bonusSleepReductionOffer = alarmClock.sleepReduction;
			
			// A base reduction of 10 plus an offer reduction of 5 replaces "{SLEEPBONUS}" with
			// "15"; text without the placeholder comes back unchanged.
			int totalSleepReduction = bonusSleepReductionBase + bonusSleepReductionOffer;
			text = text.Replace( "{SLEEPBONUS}", ( totalSleepReduction ).ToString() );
		}
		return text;
	}
	
	public void Hide()
	{
		m_transitioner.Hide();
	} // end Hide()

	// Update is called once per frame
	void Update ()
	{
		// Reduce time left
		m_timeLeftSeconds -= Time.deltaTime;
		
		// Once time drops below zero the modal hides instead of showing a negative timer.
		if( m_timeLeftSeconds < 0 )
		{ Hide(); }
		else
		{
			// Update UI
			m_label_timer_time.text = Timer.GetDisplayString( m_timeLeftSeconds );
			// The meter shows the fraction of time still left, from 1 at open down to 0.
			m_progressMeter.value = m_timeLeftSeconds / m_totalSecondsStartedWith;
		}
	} // end Update()
	
	
	/*** Event Handlers ***/
	
	public void Event_CloseButtonPressed()
	{
		Hide();
		GGAnalyticsHelper.SendAlarmFunnelEvent( "close",  alarmClock.id, alarmClock.attachedDrawnObjectGuid );
	} // end Event_CloseButtonPressed()
	

	public void Event_PurchaseButtonPressed()
	{
		Hide();
		GGAnalyticsHelper.SendAlarmFunnelEvent( "buyClick",  alarmClock.id, alarmClock.attachedDrawnObjectGuid );
		// Success is shown by the static Event_PurchaseSuccess, which takes the clock as a
		// parameter rather than reading this instance.
		Billing.Instance.TryMakePurchase( PremiumCurrencyPackDefinition.DefinitionMap[alarmClock.iapId] );
	} // end Event_PurchaseButtonPressed()

	public static void Event_PurchaseSuccess( GGAlarmClock alarmClock )
	{
		GGAnalyticsHelper.SendAlarmFunnelEvent( "success", alarmClock.id, alarmClock.attachedDrawnObjectGuid );

		string body = "Dialogs/TimedBonus_Alarm_Success_Body";
		string iconDefID = "Alarm_Bonus_1";

		var bonusType = TimedBonusType.ALARM;
		var bodyText = I2.Loc.ScriptLocalization.Get( body );
		if( bonusType == TimedBonusType.ALARM )
		{
			bodyText = TryDoStringSubstitutions( bodyText, bonusType, alarmClock );
		}

		// Passing the "Alarm_Bonus_1" icon ID makes the success dialog show the same bonus icon as
		// the offer.
		GuiManager.ShowModal_1Button( ScriptLocalization.Script.SuccessExclamation, bodyText, ScriptLocalization.Script.Button_Awesome, true, iconDefID );
		Singleton<AudioManager>.Instance.Play( Singleton<AudioManager>.Instance.SFX_PremiumPurchased, 1f );
	} // end Event_PurchaseSuccess()

} // end Modal_TimedBonus
