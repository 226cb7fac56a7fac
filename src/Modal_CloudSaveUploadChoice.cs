/*
 * Asks the player what to do with a save mismatch once they choose to keep their local game: keep
 * it and disconnect cloud save, or upload it over the remote copy. Show stores the mismatch passed
 * in, and each choice passes it to CloudSave.ResolveMismatch with the matching action. Uploading
 * goes through a confirmation dialog whose result then shows a success or failure modal.
 */
using UnityEngine;
using BrataRen.MergeDragons;

public class Modal_CloudSaveUploadChoice : MonoBehaviour
{
    private Component_NGUI_UITransition m_transitioner;
    
    private GGCloudSaveMismatch mismatchData;

    private void Start()
    {

    }

    /// <summary>
    /// Stores the mismatch that the keep-local and upload choices later pass to ResolveMismatch; it
    /// must be called before those handlers.
    /// </summary>
    public void Show(GGCloudSaveMismatch mismatch)
    {
        if (m_transitioner == null) m_transitioner = GetComponent<Component_NGUI_UITransition>();
        m_transitioner.Show();
        
        mismatchData = mismatch;
    }

    public void Hide()
    {
        m_transitioner.Hide();
    }
    
    public void Event_ButtonPress_CloseX()
    {
        Hide();
    }

    public void Event_ButtonPress_KeepLocal()
    {
        Hide();
        
        GGAnalyticsHelper.SendCloudSaveEvent("dont_upload", "cloud_upload_choice");
        
        Game.Instance.CloudSave.ResolveMismatch(mismatchData, GGCloudSaveMismatchAction.KeepLocalAndDisconnect);

        // Cleared after resolving, so a later press cannot resolve the same mismatch again.
        mismatchData = null;
        
        Singleton<HUD_Button_CloudSettings>.Instance.RefreshVisualState();
    }

    public void Event_ButtonPress_Upload()
    {
        Hide();
        
        GGAnalyticsHelper.SendCloudSaveEvent("upload_save", "cloud_upload_choice");
        
        string header = "Upload";
        string body = "Your current game will be now be uploaded to the cloud.";
        string buttonLeft = "Upload Now";
        string buttonRight = I2.Loc.ScriptLocalization.Script.Button_Cancel;

        // The left button starts the upload and the cancel callback logs the cancellation;
        // mismatchData is kept because Event_InitiateUploadNow still needs it.
        GuiManager.ShowModal_2Button(header, body, buttonLeft, buttonRight, Event_InitiateUploadNow, null, Event_UploadConfirmation_DialogCancelled);
    }
    
    private void Event_UploadConfirmation_DialogCancelled()
    {
        GGAnalyticsHelper.SendCloudSaveEvent("upload_save_cancel", "cloud_upload_choice");
    }
    
    public void Event_InitiateUploadNow()
    {
        GGAnalyticsHelper.SendCloudSaveEvent("upload_save_confirm", "cloud_upload_choice");
        
        // Overwrites the remote save with the local one; the callback's flag decides which result
        // modal appears, and both refresh the HUD cloud button.
        Game.Instance.CloudSave.ResolveMismatch(mismatchData, GGCloudSaveMismatchAction.OverrideRemoteWithLocal, (success) =>
        {
            if (success)
            {
                Event_UploadSuccessful();
            }
            else
            {
                Event_UploadFailed();
            }
        });
    }

    public void Event_UploadSuccessful()
    {
        string header = "Success!";
        string body = "Your current game is now in the cloud and available for playing on other devices.";

        GuiManager.ShowModal_1Button(header, body);
        Singleton<HUD_Button_CloudSettings>.Instance.RefreshVisualState();
    }

    public void Event_UploadFailed()
    {
        string header = "Whoops!";
        string body = "Upload failed for some reason. Cloud save will not be used for now. Try again later.";
        
        GuiManager.ShowModal_1Button(header, body);
        Singleton<HUD_Button_CloudSettings>.Instance.RefreshVisualState();
    }
}
