/*
 * Drives the cloud save settings modal, which links the save to a Facebook account, shows sync
 * status and grants a one-time gem bonus on first connection. Update polls the game's CloudSave
 * each frame, toggling a spinner and a failure marker, and refreshes the "last save" text when the
 * spinner changes state. Connecting is in two steps: the connect button starts a Facebook login,
 * and success comes back through the LOGGED_IN listener added in Awake and removed in OnDestroy,
 * which then activates cloud save with the access token. The activation result picks a success
 * modal (followed by the gem bonus), a hand-off to the save-found dialog on mismatch, or a generic
 * failure modal.
 */
using System;
using BrataRen.Framework.Services.SocialNetwork.Facebook;
using BrataRen.MergeDragons;
using UnityEngine;

public class Modal_CloudSaveSettings:MonoBehaviour
{
    public GameObject Container_NotConnected;
    public GameObject Container_Connected_Facebook;
    public GameObject Container_FirstTimeGemBonus;
    public GameObject Sync_Spinner;
    public GameObject Container_SyncFailed_Icon;
    public GameObject Container_SyncFailed_Label;
    public UILabel Label_FirstTimeGemBounsAmount;
    public UILabel Label_LastSave;
    /// <summary>
    /// Gems credited once for the first successful connection; also shown as "+25" on the bonus
    /// container.
    /// </summary>
    private const int k_firstTimeConnectGemBonus = 25;

    private Component_NGUI_UITransition m_transitioner;

    /// <summary>
    /// Persisted in the game DB, so the bonus is granted at most once across sessions, not once per
    /// modal.
    /// </summary>
    private bool collectedFirstTimeGemBonus
    {
        get
        {
            return GGServices.GetDB().GetBool("collected_fb_first_time_gem_bonus", false);
        }
        set
        {
            GGServices.GetDB().SetBool("collected_fb_first_time_gem_bonus", value, true);
        }
    }

    private bool
    CloudSaveActive { get
        {
            return Game.Instance.CloudSave.isCloudSyncActive;
        } }

        private void Awake()
    {
        GGServices.GetFacebookAdapter().AddListener(FacebookEvent.LOGGED_IN, OnFacebookLogin);

    }

    private void Update()
    {
        if (Game.Instance.CloudSave.isSyncing)
        {
            ShowSpinner();
            // While syncing, any earlier failure marker is cleared, so the marker only reflects
            // the state after the latest sync.
            HideSyncFailed();
        }
        else
        {
            HideSpinner();
            var save = Game.Instance.CloudSave;
            // Failure is shown only while cloud sync is active and either authentication is
            // missing or the last sync did not succeed; with cloud sync off nothing is flagged.
            var syncFailed = save.isCloudSyncActive && (!save.isAuthenticated || save.hasUnsuccessfullSync);
            if (syncFailed)
            {
                
                ShowSyncFailed();
            }
            else
            {
                HideSyncFailed();
            }
        }
    }

    /// <summary>
    /// The activeSelf guard makes this a no-op when already shown, so the label is rebuilt only on
    /// a state change and not every frame from Update.
    /// </summary>
    public void ShowSpinner()
    {
        if (!Sync_Spinner.activeSelf)
        {
            Sync_Spinner.SetActive(true);
            // Must follow SetActive(true): GetLastSaveString checks the spinner to choose the
            // "saving now" text.
            UpdateLastSaveString();
        }
    }

    public void HideSpinner()
    {
        if (Sync_Spinner.activeSelf)
        {
            // Deactivated before the label refresh, so the label switches from "saving now" to the
            // time since the last sync.
            Sync_Spinner.SetActive(false);
            UpdateLastSaveString();
        }
    }

    public void ShowSyncFailed()
    {
        // The icon's state stands for both objects; icon and label are always switched together
        // here.
        if (!Container_SyncFailed_Icon.activeSelf)
        {
            Container_SyncFailed_Icon.SetActive(true);
            Container_SyncFailed_Label.SetActive(true);
        }
    }

    public void HideSyncFailed()
    {
        if (Container_SyncFailed_Icon.activeSelf)
        {
            Container_SyncFailed_Icon.SetActive(false);
            Container_SyncFailed_Label.SetActive(false);
        }
    }

    private void UpdateLastSaveString()
    {
        Label_LastSave.text = GetLastSaveString();
    }
    
    /// <summary>
    /// Returns "saving now" while the spinner shows; otherwise the preface plus the coarsest whole
    /// unit elapsed, or only the preface if no sync time is recorded. Units are floored: 1.5 days
    /// gives the singular day text, 3.2 hours gives "3" with the plural hours text, 70 s gives one
    /// minute, and 30 s gives "just now".
    /// </summary>
    private string GetLastSaveString()
    {
        string result = I2.Loc.ScriptLocalization.Script.CloudSave_LastSave_SavingNow;
        if (Sync_Spinner.activeSelf)
        {
            return result;
        }
        
        result = I2.Loc.ScriptLocalization.Script.CloudSave_LastSave_Preface + " ";
        
        if (!Game.Instance.CloudSave.lastSyncTime.HasValue)
        {
            return result;
        }
        
        TimeSpan t = Game.Instance.CloudSave.GetTimeSpanSinceLastSave();
        var d = Mathf.FloorToInt((float)t.TotalDays);
        var h = Mathf.FloorToInt((float)t.TotalHours);
        var m = Mathf.FloorToInt((float)t.TotalMinutes);

        if (d > 0)
        {
            if (d > 1)
            {
                result += string.Format(I2.Loc.ScriptLocalization.Script.CloudSave_LastSave_Days_Plural, d);
            }
            else
            {
                result += I2.Loc.ScriptLocalization.Script.CloudSave_LastSave_Days_Singular;
            }
        }
        else if(h > 0)
        {
            if (h > 1)
            {
                result += string.Format(I2.Loc.ScriptLocalization.Script.CloudSave_LastSave_Hours_Plural, h);
            }
            else
            {
                result += I2.Loc.ScriptLocalization.Script.CloudSave_LastSave_Hours_Singular;
            }
        }
        else if (m > 1)
        {
            result += string.Format(I2.Loc.ScriptLocalization.Script.CloudSave_LastSave_Minutes_Plural, m);
        }
        else if (m == 1)
        {
            result += I2.Loc.ScriptLocalization.Script.CloudSave_LastSave_Minutes_Singular;
        }
        else
        {
            result += I2.Loc.ScriptLocalization.Script.CloudSave_LastSave_JustNow;
        }
        
        return result;
    }

    private void OnDestroy()
    {
        GGServices.GetFacebookAdapter().RemoveListener(FacebookEvent.LOGGED_IN, OnFacebookLogin);
    }

    /// <summary>
    /// Runs for every LOGGED_IN event while this modal exists, not only logins started by its own
    /// button.
    /// </summary>
    private void OnFacebookLogin()
    {
        GGAnalyticsHelper.SendCloudSaveEvent("fb_success", "cloud_settings");

        FBUser user = GGServices.GetFacebookAdapter().GetMe();
        print("%%%%%%%%%%%%%%%%%%%%%%%%%%%%%%%%%%%%%%%%%%%%%%%%%% " + user.RawData);
        GGAnalyticsHelper.SendFacebookProfileEvent(user.RawData);
        
        // The callback's mismatch argument is used only on the Fail_Mismatch branch, where it goes
        // to the world map handler to show the save-found dialog.
        Game.Instance.CloudSave.ActivateWithFacebook(GGServices.GetFacebookAdapter().GetCurrentAccessToken(), (result, mismatch) =>
        {
            switch (result)
            {
                case GGCloudSaveResult.Success:
                    
                    GGAnalyticsHelper.SendCloudSaveEvent("cloud_success", "cloud_settings");
                    
                    Event_ConnectFacebook_HandleResult(CloudConnectResultID.Success);

                    // Sync cloud save when we connect with fb... this is optional, get rid of this for no initial sync after connection
                    Game.Instance.CloudSave.SyncSave();
                    
                    break;
                case GGCloudSaveResult.Fail_Mismatch:
                    
                    GGAnalyticsHelper.SendCloudSaveEvent("cloud_success", "cloud_settings");
                    
                    Singleton<WorldMap_UIEventHandler>.Instance.ShowCloudSaveFoundDialog(mismatch);
                    break;
                default:
                    
                    GGAnalyticsHelper.SendCloudSaveEvent("cloud_fail", "cloud_settings");
                    
                    Event_GenericConnection_Fail();
                    break;
            }
        });        
    }

    /// <summary>
    /// The transitioner is fetched here, so Show must run before Hide or any button handler that
    /// calls Hide.
    /// </summary>
    public void Show()
    {
        GGAnalyticsHelper.SendCloudSaveEvent("open", "map");
        
        m_transitioner = GetComponent<Component_NGUI_UITransition>();        
        m_transitioner.Show();
        
        Container_Connected_Facebook.SetActive(CloudSaveActive);
        Container_NotConnected.SetActive(!CloudSaveActive);
        // The bonus container stays hidden once the persisted flag is set.
        Container_FirstTimeGemBonus.SetActive(!collectedFirstTimeGemBonus);
        Label_FirstTimeGemBounsAmount.text = "+" + k_firstTimeConnectGemBonus;
        UpdateLastSaveString();
    }

    public void Hide()
    {
        m_transitioner.Hide();
    }

    public void Event_ButtonPress_Okay()
    {
        Hide();
    }

    public void Event_ButtonPress_CloseX()
    {
        Hide();
    }

    public void Event_ButtonPress_ConnectFacebook()
    {
        Hide();

        Singleton<AudioManager>.Instance.Play(Singleton<AudioManager>.Instance.SFX_OptionToggleOn);

        GGAnalyticsHelper.SendCloudSaveEvent("connect", "cloud_settings");
                
        IFacebook fb = GGServices.GetFacebookAdapter();
        // The success callback is empty because a successful login also raises LOGGED_IN, handled
        // by OnFacebookLogin; only failures are handled here.
        fb.Login(() =>
        {
            // this event only gets called when a user successfully logs in
            // but we get the info back through the wrapping function below
        },
        (userCancelled) =>
        {
            GGAnalyticsHelper.SendCloudSaveEvent("fb_fail", "cloud_settings");
            // Cancellation and other login failures lead to the same failure modal; userCancelled
            // is not checked.
            Event_ConnectFacebook_HandleResult(CloudConnectResultID.Fail);
        }
        );
    }

    /// <summary>
    /// Only Success and Fail are handled; any other value does nothing.
    /// </summary>
    public void Event_ConnectFacebook_HandleResult(CloudConnectResultID connectionResult)
    {
        if(connectionResult == CloudConnectResultID.Success)
        {
            Event_ConnectFacebook_Success();
        }
        else if (connectionResult == CloudConnectResultID.Fail)
        {
            Event_ConnectFacebook_Fail();
        }
    }

    public void Event_ConnectFacebook_Success()
    {
        string header = I2.Loc.ScriptLocalization.Script.Cloud_Modal_ConnectFB_Success_Header;
        string body = I2.Loc.ScriptLocalization.Script.Cloud_Modal_ConnectFB_Success_Body;

        // The modal's button callback tries the first-time gem bonus, so the bonus appears only
        // after the player closes this success message.
        GuiManager.ShowModal_1Button(header, body, I2.Loc.ScriptLocalization.Script.Button_Okay, true, Event_TryGiveFirstTimeGems);

        Singleton<HUD_Button_CloudSettings>.Instance.RefreshVisualState();
    }

    /// <summary>
    /// Grants the bonus once: the persisted flag is checked first and set only after the gems are
    /// credited, so a second connection returns at once.
    /// </summary>
    public void Event_TryGiveFirstTimeGems()
    {
        if (collectedFirstTimeGemBonus)
        {
            return;
        }

        string header = I2.Loc.ScriptLocalization.Script.CloudSave_FirstTimeGems_Received_Header;
        // The {GEMAMOUNT} placeholder becomes the signed amount, for example "+25".
        header = header.Replace("{GEMAMOUNT}", "+" + k_firstTimeConnectGemBonus.ToString());
        
        string body = I2.Loc.ScriptLocalization.Script.CloudSave_FirstTimeGems_Received_Body;
        body = body.Replace("{GEMAMOUNT}", "+" + k_firstTimeConnectGemBonus.ToString());
        
        GuiManager.ShowModal_1Button(header, body);
        Currencies.Credit(CurrencyID.Premium, k_firstTimeConnectGemBonus);
        Singleton<AudioManager>.Instance.Play(Singleton<AudioManager>.Instance.SFX_PremiumPurchased);
        collectedFirstTimeGemBonus = true;
        
        GGAnalyticsHelper.SendCloudSaveEvent("claim_gift", "cloud_settings");
    }

    public void Event_ConnectFacebook_Fail()
    {
        string header = I2.Loc.ScriptLocalization.Script.Cloud_Modal_ConnectFB_Fail_Header;
        string body = I2.Loc.ScriptLocalization.Script.Cloud_Modal_ConnectFB_Fail_Body;

        GuiManager.ShowModal_1Button(header, body);

        Singleton<HUD_Button_CloudSettings>.Instance.RefreshVisualState();
    }

    public void Event_GenericConnection_Fail()
    {
        string header = I2.Loc.ScriptLocalization.Script.Cloud_Modal_CannotConnectGeneric_Header;
        string body = I2.Loc.ScriptLocalization.Script.Cloud_Modal_CannotConnectGeneric_Body;
        
        GuiManager.ShowModal_1Button(header, body);
        
        Singleton<HUD_Button_CloudSettings>.Instance.RefreshVisualState();
    }

    public void Event_ButtonPress_DisconnectFacebook()
    {
        Hide();

        GGAnalyticsHelper.SendCloudSaveEvent("cloud_logout", "cloud_settings");

        // Cloud sync is switched off before the HUD refresh below, so the button shows the
        // disconnected state.
        Game.Instance.CloudSave.Deactive();
        
        string header = I2.Loc.ScriptLocalization.Script.Cloud_Modal_DisconnectFB_Success_Header;
        string body = I2.Loc.ScriptLocalization.Script.Cloud_Modal_DisconnectFB_Success_Body;
        
        GuiManager.ShowModal_1Button(header, body);
        Singleton<HUD_Button_CloudSettings>.Instance.RefreshVisualState();

        Singleton<AudioManager>.Instance.Play(Singleton<AudioManager>.Instance.SFX_OptionToggleOff);
    }
}
