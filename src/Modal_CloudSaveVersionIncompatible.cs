/*
 * Compares a found cloud save with the local game when the two differ, showing the remote save's
 * date and time, app versions, and star and dragon power counts for each side. Show stores the
 * mismatch and fills the labels before playing the transition. Keeping the local save hands the
 * mismatch to the world map handler, which opens the upload choice dialog.
 */
using BrataRen.MergeDragons;
using BrataRen.MergeDragons.Components;
using UnityEngine;

public class Modal_CloudSaveVersionIncompatible : MonoBehaviour
{
    public UILabel m_label_dateTime;
    public UILabel m_label_remoteAppVersion;
    public UILabel m_label_localAppVersion;
    public UILabel m_label_starProgress_cloud;
    public UILabel m_label_starProgress_local;
    public UILabel m_label_dragonPowerProgress_cloud;
    public UILabel m_label_dragonPowerProgress_local;
    
    public UILabel m_label_save_cloudHeader;
    public UILabel m_label_save_localHeader;
    
    private Component_NGUI_UITransition m_transitioner;
    
    private GGCloudSaveMismatch mismatchData;
    
    /// <summary>
    /// The text is filled before the transition starts, so the modal never appears with stale
    /// labels.
    /// </summary>
    public void Show(GGCloudSaveMismatch mismatch)
    {
        mismatchData = mismatch;
        RefreshDynamicText();

        if (m_transitioner == null) m_transitioner = GetComponent<Component_NGUI_UITransition>();
        m_transitioner.Show();
    }
    
    public void Hide()
    {
        m_transitioner.Hide();
    }

    /// <summary>
    /// Needs mismatchData to be set; it reads metadata from both sides of the mismatch.
    /// </summary>
    private void RefreshDynamicText()
    {
        var localStars = mismatchData.localMetadata.stars;
        var localDragonPower = mismatchData.localMetadata.dragonPower;
        
        // Only the remote save's date is shown; the two format strings give day/month/year and a
        // 24-hour time without a leading zero on the hour.
        var remoteDate = mismatchData.remoteMetadata.date.ToString("dd/MM/yyyy");
        var remoteTime = mismatchData.remoteMetadata.date.ToString("H:mm");
        var remoteStars = mismatchData.remoteMetadata.stars;
        var remoteDragonPower = mismatchData.remoteMetadata.dragonPower;
        
        m_label_dateTime.text = I2.Loc.ScriptLocalization.Script.CloudSave_SaveFound_When.Replace("{DATE}", remoteDate);
        m_label_dateTime.text = m_label_dateTime.text.Replace("{TIME}", remoteTime);

        m_label_starProgress_cloud.text = I2.Loc.ScriptLocalization.Script.CloudSave_StarProgress.Replace("{STARCOUNT}", remoteStars.ToString());
        m_label_starProgress_local.text = I2.Loc.ScriptLocalization.Script.CloudSave_StarProgress.Replace("{STARCOUNT}", localStars.ToString());

        m_label_dragonPowerProgress_cloud.text = I2.Loc.ScriptLocalization.Script.CloudSave_DragonPowerProgress.Replace("{DPCOUNT}", remoteDragonPower.ToString());
        m_label_dragonPowerProgress_local.text = I2.Loc.ScriptLocalization.Script.CloudSave_DragonPowerProgress.Replace("{DPCOUNT}", localDragonPower.ToString());

        m_label_save_localHeader.text = I2.Loc.ScriptLocalization.Script.CurrentGame;
        m_label_save_cloudHeader.text = I2.Loc.ScriptLocalization.Script.CloudSave;

        // One side is labelled as having the most progress only if it leads on both stars and
        // dragon power. Local 40 stars/100 power against remote 35/120 leaves both headers plain,
        // while 40/130 against 35/120 tags the local one.
        if (localStars > remoteStars && localDragonPower > remoteDragonPower)
        {
            m_label_save_localHeader.text = I2.Loc.ScriptLocalization.Script.CurrentGame+ " "+I2.Loc.ScriptLocalization.Script.CloudSave_SaveFound_MostProgress;
        }
        else if (remoteStars > localStars && remoteDragonPower > localDragonPower)
        {
            m_label_save_cloudHeader.text = I2.Loc.ScriptLocalization.Script.CloudSave+ " "+I2.Loc.ScriptLocalization.Script.CloudSave_SaveFound_MostProgress;
        }
        
        m_label_remoteAppVersion.text = string.Format("{0}",mismatchData.remoteMetadata.appVersion);
        m_label_localAppVersion.text = string.Format("{0}",AppSettings.version);
        
    }

    public void Event_ButtonPress_CloseX()
    {
        Hide();
        mismatchData = null;
    }

    public void Event_ButtonPress_KeepLocalSave()
    {
        Hide();
        
        GGAnalyticsHelper.SendCloudSaveEvent("keep_current", "cloud_save_found");

        // The mismatch goes to the next dialog before this modal drops its own reference.
        Singleton<WorldMap_UIEventHandler>.Instance.ShowCloudSaveUploadChoiceDialog(mismatchData);
        mismatchData = null;

        Singleton<HUD_Button_CloudSettings>.Instance.RefreshVisualState();
    }
}
