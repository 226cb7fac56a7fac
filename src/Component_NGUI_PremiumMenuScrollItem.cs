/*
 * One row in the premium currency menu. SetInfo binds a pack definition to the row's labels and
 * icon. Event_Pressed either starts a purchase or sends subscriptions to a confirmation screen.
 * Sold-out and highlight state is recomputed on bind and again on each reopen through
 * UpdateAfterMenuReopened. SetInfo must run before either of the other public methods, since both
 * read m_packDefinition.
 */
using UnityEngine;
using I2.Loc;

public class Component_NGUI_PremiumMenuScrollItem : MonoBehaviour
{
	public UIButton m_button; 											// Set in Inspector
	public Component_NGUI_DrawnObjectIcon m_mainIcon; 					// Set in Inspector
	public UILabel m_premiumCurrencyAmount; 							// Set in Inspector
	public UILabel m_premiumCurrencyAmount_small; 						// Set in Inspector
	public UILabel m_productName; 										// Set in Inspector
	public UILabel m_cost; 												// Set in Inspector
	public GameObject m_sizzleLabelObj; 								// Set in Inspector
	public UILabel m_sizzleLabel; 										// Set in Inspector
	public GameObject m_starEmblem; 									// Set in Inspector
	public GameObject m_soldOut; 										// Set in Inspector
		
	PremiumCurrencyPackDefinition m_packDefinition;
	static Color k_colorNormal = new Color(0.88f,1.0f,0.93f);
	/// <summary>
	/// Applied as the button's default color for one-time and subscription packs.
	/// </summary>
	static Color k_colorDarkPurple = new Color(0.453f, 0.453f, 1.0f);
	
	//- - - - - - - - - - - - - - - - - - - - - - - 
	
	public void Event_Pressed() //Called from UIButton component on prefab
	{
		// With billing not ready the tap is ignored and the menu stays open.
		if(!Billing.Ready)
		{
			return;
		}
		
		BrataRen.MergeDragons.GGAnalyticsHelper.SendStoreFunnelIAPEvent("iap", "itemClicked", m_packDefinition, Game.GameState == GameStateID.WorldMap ? "map" : "in_game");
		
		if (m_packDefinition.IsSubscription)
		{
			if (Game.InLevelOrHome)
			{
				Singleton<InLevel_UIEventHandler>.Instance.ShowDailyPassConfirmation(m_packDefinition);
			}
			else if (Game.InWorld)
			{
				Singleton<WorldMap_UIEventHandler>.Instance.ShowForPremiumCurrencySubscription(m_packDefinition);
			}
		}
		else
		{
			Billing.Instance.TryMakePurchase(m_packDefinition);
		}

		// The menu closes after both branches, including when neither game-state check above
		// matches.
		Component_NGUI_PremiumCurrencyMenu.HideMenu();
	}

	public void SetInfo(PremiumCurrencyPackDefinition def)
	{
		m_packDefinition = def;
		m_cost.text = def.LocalizedCost;
		m_productName.text = def.LocalizedProductName;
		// Groups thousands with the culture's separator and no decimals, e.g. 12500 becomes
		// "12,500" under an English culture.
		string currencyAmount = string.Format("{0:n0}", def.NumberOfGems);
		// Only one amount label is visible at a time: the small one for subscriptions, the large
		// one otherwise.
		m_premiumCurrencyAmount_small.gameObject.SetActive(def.IsSubscription);
		m_premiumCurrencyAmount.gameObject.SetActive(!def.IsSubscription);
		if (def.IsSubscription)
		{
			// For example, 30 days and 100 gems gives "30 <localized Days> x 100".
			m_premiumCurrencyAmount_small.text = def.SubscriptionDays + " " + ScriptLocalization.Script.Days + " x " + currencyAmount;
		}
		else
		{
			m_premiumCurrencyAmount.text = "+" + currencyAmount;
		}
		
		SetSoldOutAndSpecialStateIfApplicable();
		
		// Rows are reused across menu openings, so the icon is drawn only the first time.
		if(!m_mainIcon.HasDrawnObject)
		{
			DrawnObject.CreateIcon_ForNGUI(def.IconPrefab, m_mainIcon, true);
		}
	}
	
	public void UpdateAfterMenuReopened()
	{
		SetSoldOutAndSpecialStateIfApplicable();
	}
	
	private void SetSoldOutAndSpecialStateIfApplicable()
	{
		bool alreadyPurchased = ShopSaveManager.HardCoinEverPurchased(m_packDefinition);
		// Locked means a one-time pack was already bought, or this is a subscription while a
		// DailyPass instance exists.
		bool locked = (m_packDefinition.LimitToOne && alreadyPurchased) || (m_packDefinition.IsSubscription && DailyPass.Instance != null);
		bool subscriptionLocked = m_packDefinition.IsSubscription && DailyPass.Instance != null;

		// The promotional label appears only for unlocked packs that have a non-empty localization
		// key.
		if (!locked && m_packDefinition.SizzleTextLocKey != string.Empty)
		{
			m_sizzleLabel.text = ScriptLocalization.Get(m_packDefinition.SizzleTextLocKey);
			m_sizzleLabelObj.SetActive(true);
		}
		else
		{
			m_sizzleLabelObj.SetActive(false);
		}
		
		m_starEmblem.SetActive(m_packDefinition.LimitToOne || m_packDefinition.IsSubscription);
		
		if (m_packDefinition.LimitToOne || m_packDefinition.IsSubscription)
		{
			m_button.defaultColor = k_colorDarkPurple;
		}
		
		if (locked || subscriptionLocked)
		{
			m_soldOut.SetActive(true);
			// A sold-out row shows its badge and cannot be pressed.
			m_button.isEnabled = false;
		}
		else
		{
			m_soldOut.SetActive(false);
		}
	}
}
