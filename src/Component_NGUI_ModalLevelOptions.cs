using UnityEngine;
using I2.Loc;

/// <summary>
/// The pause menu of a level: the game is paused by the player while it shows. Resume closes it;
/// leave goes to the world map as the HUD's world map button does; reset, once confirmed, starts
/// the level over.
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

    public void Event_ResetLevel()
    {
        GuiManager.ShowModal_2Button(ScriptLocalization.Script.Button_ResetLevelQuestion, ScriptLocalization.Script.Dialog_ResetLevel_Body,
            ScriptLocalization.Script.Button_ResetLevel, ScriptLocalization.Script.Button_Cancel, ResetLevel_Confirmed, null);
    }

    /// <summary>
    /// The level's save goes as the level is left, and the level loads again as it was first laid
    /// out, with its goals anew.
    /// </summary>
    void ResetLevel_Confirmed()
    {
        Close();
        Game.Instance.DeleteCurrentLevel = Game.Instance.CurrentLevel.Data.Saves;
        Game.Instance.LoadLevel(Game.Instance.CurrentLevel.ID);
    }

    void Close()
    {
        Game.PausedByPlayer = false;
        gameObject.SetActive(false);
    }
}
