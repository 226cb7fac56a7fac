using UnityEngine;

/// <summary>
/// The pause menu of a level: the game is paused by the player while it shows. Resume closes it;
/// leave goes to the world map as the HUD's world map button does.
/// </summary>
public class Component_NGUI_ModalLevelOptions : MonoBehaviour
{
    public GameObject m_resetButton;

    public void SetResetButtonEnabled(bool enabled)
    {
        m_resetButton.SetActive(enabled);
    }

    public void Show()
    {
        Game.PausedByPlayer = true;
        gameObject.SetActive(true);
    }

    public void Event_Resume()
    {
        Close();
    }

    public void Event_LeaveLevel()
    {
        Close();
        Singleton<InLevel_UIEventHandler>.Instance.Event_WorldMapButtonClicked();
    }

    void Close()
    {
        Game.PausedByPlayer = false;
        gameObject.SetActive(false);
    }
}
