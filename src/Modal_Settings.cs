/*
 * Drives the settings modal. OnEnable copies each stored setting into its toggle button, so the
 * panel shows the current state every time it opens. The Event_ handlers, wired from the UI, write
 * a toggle's new state back to the system that owns it, send a "ModalSettings" UI analytics event
 * and play an on or off sound. Actions that need confirmation first hide this modal through
 * m_transitioner, then open a GuiManager dialog whose button callbacks finish the work. The data
 * toggle and the notifications toggle are never shown together; a single feature flag chooses
 * between them.
 */
using UnityEngine;
using I2.Loc;
using BrataRen.MergeDragons;
using BrataRen.Framework.Services.Notifications;

public class Modal_Settings : MonoBehaviour
{
	public Component_NGUI_UITransition m_transitioner;
	public ToggleButton m_soundToggle;
	public ToggleButton m_musicToggle;
	public ToggleButton m_dataToggle;
	public ToggleButton m_tutorialToggle;
	public ToggleButton m_childModeToggle;
	public ToggleButton m_tapConfirmToggle;

	public ToggleButton m_notificationsToggle;
	public GameObject dataToggleContainer;
	public GameObject notificationsToggleContainer;

	public Component_NGUI_UITransition m_childModeTransitioner;
	public Component_NGUI_UITransition m_batteryLifeTransitioner;
	public UIPopupList m_languagePopup;

	public UILabel m_versionLabel;

	static System.Action<bool> yw;

	// Use this for initialization
	void OnEnable()
	{
		m_soundToggle.Turn( Singleton<AudioManager>.Instance.IsSoundOn );
		m_musicToggle.Turn( Singleton<MusicManager>.Instance.IsMusicOn ); 
		// The stored notification flag defaults to false until the player has toggled it at least
		// once.
		m_notificationsToggle.Turn( Game.Instance.Notifications.isLocalNotificationsOn );
		m_dataToggle.Turn( Track.Enabled );
		m_tutorialToggle.Turn( Game.TutorialOn );
		m_childModeToggle.Turn( Game.ChildModeOn );
		m_tapConfirmToggle.Turn( Game.TapConfirmSettingOn );

		// With version "1.2" and build number "45", for example, the label reads "v1.2 b45".
		m_versionLabel.text = string.Format( "v{0} b{1}", AppSettings.version, AppSettings.buildNumber );

		// only show data toggle if remote push notifications are not enabled
		dataToggleContainer.SetActive( !Game.Instance.Notifications.isFeatureEnabled );
		// Both containers are driven by the same isFeatureEnabled value with opposite signs, so
		// exactly one of them is active.
		notificationsToggleContainer.SetActive( Game.Instance.Notifications.isFeatureEnabled );

	} // end OnEnable()
	
	
	public void Show()
	{
		m_transitioner.Show();
	} // end Show()
	

	/// <summary>
	/// Plays the "on" or "off" effect at full volume; handlers call it after the new state has been
	/// applied.
	/// </summary>
	public void PlayToggleSound( bool settingIsNowOn )
	{
		if( settingIsNowOn )
			Singleton<AudioManager>.Instance.Play( Singleton<AudioManager>.Instance.SFX_OptionToggleOn, 1f );
		else
			Singleton<AudioManager>.Instance.Play( Singleton<AudioManager>.Instance.SFX_OptionToggleOff, 1f );
	} // end PlayToggleSound()
	
	
	public void Event_SoundToggled()
	{ 
		GGAnalyticsHelper.SendUIEvent( "ModalSettings", "Sound" );
		// The handler reads m_soundToggle.isOn when the event fires, so the button's state at that
		// moment becomes the stored setting.
		Singleton<AudioManager>.Instance.SoundToggled( m_soundToggle.isOn );
		Track.SettingChanged( "Sounds", m_soundToggle.isOn );
	
		PlayToggleSound( m_soundToggle.isOn );
	} // end Event_SoundToggled()
	
	
	public void Event_MusicToggled()
	{ 
		GGAnalyticsHelper.SendUIEvent( "ModalSettings", "Music" );
		Singleton<MusicManager>.Instance.MusicToggled( m_musicToggle.isOn );
		Track.SettingChanged( "Music", m_musicToggle.isOn);
	
		PlayToggleSound( m_musicToggle.isOn );
	} // end Event_MusicToggled()
	

	public void Event_TapConfirmToggled()
	{ 
		GGAnalyticsHelper.SendUIEvent( "ModalSettings", "TapConfirm" );
		Game.TapConfirmSettingOn = m_tapConfirmToggle.isOn;
		Track.SettingChanged( "TapConfirm", m_tapConfirmToggle.isOn );
	
		PlayToggleSound( m_tapConfirmToggle.isOn );
	} // end Event_TapConfirmToggled()
	

	public void Event_TutorialToggled()
	{ 
		GGAnalyticsHelper.SendUIEvent( "ModalSettings", "Tutorial" );
		// The setting is stored before tracking and the sound, the same order the other toggle
		// handlers use.
		Game.TutorialOn = m_tutorialToggle.isOn;
		Track.TutorialSettingChanged(m_tutorialToggle.isOn);
	
		PlayToggleSound( m_tutorialToggle.isOn );
	} // end Event_TutorialToggled()


	public void Event_ResetTutorialTapped()
	{
		m_transitioner.Hide();

		string no = ScriptLocalization.Script.Button_Cancel;
		string yes = ScriptLocalization.Script.Button_ResetTutorial;
		string body = ScriptLocalization.Script.Dialog_ResetTutorial_Body;
		// The reset callback sits in the second button slot, so only the "reset" button (yes)
		// resets; cancel passes null and just closes the dialog.
		GuiManager.ShowModal_2Button( ScriptLocalization.Script.Button_ResetTutorialQuestion, body, no, yes, null, ResetTutorial_Confirmed, null );
	} // end Event_ResetTutorialTapped()


	public void ResetTutorial_Confirmed()
	{
		GGAnalyticsHelper.SendUIEvent( "ModalSettings", "ResetTutorial" );
		// The button and Game.TutorialOn are both set to on, keeping the toggle and the game state
		// in step after the reset.
		m_tutorialToggle.TurnOn();
		Game.TutorialOn = true;
				
		TomeTip.ResetAllProgress();
		// Clearing tip progress and deleting the tutorial save file ("Tutorial.txt") wipes the
		// list of tips already shown, so they can appear again.
		SaveLoad.DeleteFile( SaveData_Tutorial.SaveFileName );

		GuiManager.ShowModal_1Button( ScriptLocalization.Script.SuccessExclamation, ScriptLocalization.Script.Dialog_ResetTutorialSuccess_Body );
		Track.ResetTutorial();
		Singleton<AudioManager>.Instance.Play( Singleton<AudioManager>.Instance.SFX_OtherSettingTriggered, 1f );
	} // end ResetTutorial_Confirmed()


	public void Event_BatterySettingsTapped()
	{
		GGAnalyticsHelper.SendUIEvent( "ModalSettings", "BatterySettings" );
		// This modal is hidden before the battery panel opens, so only one panel is visible at a
		// time.
		m_transitioner.Hide();
		m_batteryLifeTransitioner.Show();
	} // end  Event_BatterySettingsTapped()


	public void Event_ContactUsTapped()
	{
		// GGHelpshiftUtils opens the FAQ screen with the player's metadata. It enables the contact
		// form only when gems were purchased or at least one purchase was made.
		GGHelpshiftUtils.ShowHelpshift();
	} // end Event_ContactUsTapped()
	

	public void Event_RestorePurchasesButtonPressed()
	{
		m_transitioner.Hide();

		string head = ScriptLocalization.Script.Dialog_RestorePurchases_Header;
		string body = ScriptLocalization.Script.Dialog_RestorePurchases_Body;
		string restore = ScriptLocalization.Script.Dialog_RestorePurchases_ConfirmButton;
		string cancel = ScriptLocalization.Script.Button_Cancel;
		// Here the restore callback is in the first button slot, matching the "restore" label
		// passed first; cancel does nothing.
		GuiManager.ShowModal_2Button( head, body, restore, cancel, new System.Action( Callback_RestorePurchases_RequestedByPlayer ), null, null, true );
	} // end Event_RestorePurchasesButtonPressed()
	
	private void Callback_RestorePurchases_RequestedByPlayer()
	{
		// The result arrives through the callback, which opens a success or a failure dialog.
		Billing.Instance.RestorePurchases( (bool isSuccessfull) =>
		                                  {
			if( isSuccessfull )
			{
				var head = ScriptLocalization.Script.Dialog_PurchasesRestored_Header;
				var body = ScriptLocalization.Script.Dialog_PurchasesRestored_Body;
				GuiManager.ShowModal_1Button( head, body );
			}
			else
			{
				var head = ScriptLocalization.Script.Dialog_PurchasesRestoreFailed_Header;
				var body = ScriptLocalization.Script.Dialog_PurchasesRestoreFailed_Body;
				GuiManager.ShowModal_1Button( head, body );
			}
		} );
	} // end Callback_RestorePurchases_RequestedByPlayer()


	public void Event_NotificationsTogglePressed() {
		// ToggleLocalNotifications returns without change when the feature is off. It flips the
		// stored flag and asks for push permission only when the new state is on.
		Game.Instance.Notifications.ToggleLocalNotifications();
	} // end Event_NotificationsTogglePressed()


	public void Event_DataButtonPressed()
	{
		GGAnalyticsHelper.SendUIEvent( "ModalSettings", "Data" );
		m_transitioner.Hide();
		
		// Set up buttons, setting over-ride
		string keepText = Track.Enabled ? ScriptLocalization.Script.KeepOn : ScriptLocalization.Script.TurnOn;
		string turnText = Track.Enabled ? ScriptLocalization.Script.TurnOff : ScriptLocalization.Script.KeepOff;
		string onOffText = Track.Enabled ? ScriptLocalization.Script.OnCaps : ScriptLocalization.Script.OffCaps;
		
		// The body ends with the current state, for example "...Your current setting is ON".
		string bodyText = ScriptLocalization.Script.Setting_DataBody + "\n" + ScriptLocalization.Script.Setting_YourCurrent + " " + onOffText;
				
		GuiManager.ShowModal_2Button( ScriptLocalization.Script.Label_Metrics, bodyText, keepText, turnText, Analytics_GreenButtonPressed, Analytics_RedButtonPressed, null, true, false );
	} // end Event_DataButtonPressed()   
	
	
	private void Analytics_GreenButtonPressed()
	{
		GGAnalyticsHelper.SendUIEvent( "ModalSettings", "AnalyticsGreen" );
		
		// If we have not agreed to send analytics, we need to do so now
		if( Track.Enabled == false )
		{
			Track.Enable();
			// The change is reported after enabling here, and before disabling in the red handler,
			// so both reports are made while tracking is on.
			Track.SettingChanged("Metrics",true);
			GuiManager.ShowModal_1Button( ScriptLocalization.Script.Setting_Changed, ScriptLocalization.Script.Setting_Data_NowOn_Part1 + "\n" + ScriptLocalization.Script.Setting_Data_NowOn_Part2 );
			PlayToggleSound( true );
		}
		
		// The toggle is re-synced from Track.Enabled in both branches, so the button always
		// matches the real state.
		m_dataToggle.Turn( Track.Enabled );
	} // end Analytics_GreenButtonPressed()
	
	
	private void Analytics_RedButtonPressed()
	{
		GGAnalyticsHelper.SendUIEvent( "ModalSettings", "AnalyticsRed" );
		
		if( Track.Enabled )
		{
			Track.SettingChanged("Metrics",false);
			Track.Disable();
			GuiManager.ShowModal_1Button( ScriptLocalization.Script.Setting_Changed, ScriptLocalization.Script.Setting_Data_NowOff_Part1 + "\n" + ScriptLocalization.Script.Setting_Data_NowOff_Part2 );
			
			PlayToggleSound( false );
		}		
		
		// The toggle is re-synced even when nothing changed.
		m_dataToggle.Turn( Track.Enabled );
	} // end Analytics_RedButtonPressed()
	
	
	public void Event_ChildModeToggled()
	{ 
		GGAnalyticsHelper.SendUIEvent( "ModalSettings", "ChildMode" );
		// The child-mode toggle changes no setting itself; it swaps this modal for the child-mode
		// panel.
		m_transitioner.Hide();
		m_childModeTransitioner.Show();
	} // end Event_ChildModeToggled()
	
	
	public void Event_EmailDeveloperTapped()
	{
		GGAnalyticsHelper.SendUIEvent( "ModalSettings", "EmailDeveloper" );
		m_transitioner.Hide();

		GuiManager.ShowModal_2Button( ScriptLocalization.Script.Dialog_EmailTheDev_Title, ScriptLocalization.Script.Dialog_EmailTheDev_Body, ScriptLocalization.Script.Button_EmailDev, ScriptLocalization.Script.Button_NoThanks, EmailDeveloper_Confirmed, null, null );
	} // end Event_EmailDeveloperTapped()
	
	
	public void EmailDeveloper_Confirmed()
	{
		// The quoted text is passed as the feedback email's subject.
		Globals.SendFeedbackEmail_General( "About Merge Dragons!" );
	} // end EmailDeveloper_Confirmed()
	
	
	public void Event_OpenHintsPageTapped()
	{
		GGAnalyticsHelper.SendUIEvent( "ModalSettings", "OpenHints" );
		m_transitioner.Hide();
		// Opens the hints page in the external browser after closing the modal.
		Application.OpenURL( "http://www.gamehints.example/tips--tricks.html" );
	} // end Event_OpenHintsPageTapped()


	public void Event_LanguageValueChanged()
	{
		GGAnalyticsHelper.SendUIEvent( "ModalSettings", "LanguageValueChanged" );
		// UIPopupList.current is the list that raised this change, and its value is the language
		// the player picked.
		LanguageManager.PlayerSelectedNewLanguage( UIPopupList.current.value );
		Singleton<AudioManager>.Instance.Play( Singleton<AudioManager>.Instance.SFX_OtherSettingTriggered, 1f );
	} // end Event_LanguageValueChanged()


	public void Event_Done()
	{
		GGAnalyticsHelper.SendUIEvent( "ModalSettings", "Done" );
		m_transitioner.Hide();
	} // end Event_Done()
	
	
} // end Modal_Settings
