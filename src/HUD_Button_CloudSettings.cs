/*
 * Drives a cloud-save HUD button from the game's GGCloudSave state. Start sets the connected or
 * disconnected container once, and it changes only when RefreshVisualState runs again. Update
 * polls every frame to toggle a syncing spinner and a sync-failed marker.
 */
using UnityEngine;
using BrataRen.MergeDragons;

public class HUD_Button_CloudSettings : Singleton<HUD_Button_CloudSettings>
{
    public GameObject Container_Connected;
    public GameObject Container_Disconnected;
    public GameObject Container_Spinner;
    public GameObject Container_SyncFailed;

    private void Start()
    {
        RefreshVisualState();
    }

    private void Update()
    {
        if (Game.Instance.CloudSave.isSyncing)
        {
            ShowSpinner();
            HideSyncFailed();
        }
        else
        {
            HideSpinner();

            GGCloudSave cloudSave = Game.Instance.CloudSave;
            // The failed marker shows only while cloud sync is enabled and either the backend is
            // not authenticated or the last upload failed for a reason other than device
            // deactivation. For example, enabled, authenticated and a failed last sync means it is
            // shown.
            bool shouldReconnect = cloudSave.isCloudSyncActive && (!cloudSave.isAuthenticated || cloudSave.hasUnsuccessfullSync);
            if (shouldReconnect)
            {
                ShowSyncFailed();
            }
            else
            {
                HideSyncFailed();
            }
        }
    }

    public void RefreshVisualState()
    {
        Container_Connected.SetActive(Game.Instance.CloudSave.isCloudSyncActive);
        Container_Disconnected.SetActive(!Game.Instance.CloudSave.isCloudSyncActive);
    }

    public void ShowSpinner()
    {
        // Checking activeSelf first skips a SetActive call on frames where nothing changes.
        if (!Container_Spinner.activeSelf)
        {
            Container_Spinner.SetActive(true);
        }
    }

    public void HideSpinner()
    {
        if (Container_Spinner.activeSelf)
        {
            Container_Spinner.SetActive(false);
        }
    }

    public void ShowSyncFailed()
    {
        if (!Container_SyncFailed.activeSelf)
        {
            Container_SyncFailed.SetActive(true);
        }
    }

    public void HideSyncFailed()
    {
        if (Container_SyncFailed.activeSelf)
        {
            Container_SyncFailed.SetActive(false);
        }
    }
}
