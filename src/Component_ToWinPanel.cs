using UnityEngine;

/// <summary>
/// The panel that tells what wins the level: how many of which object to make.
/// </summary>
public class Component_ToWinPanel : MonoBehaviour
{
    public Component_NGUI_DrawnObjectIcon m_targetIcon;
    public UILabel m_targetCountLabel;

    public void Show()
    {
        m_targetCountLabel.text = string.Format("x{0}", Game.Instance.CurrentLevel.Data.LevelCompletion_PrefabAmount);
        // The level does not change while the panel is up, so its icon is made once.
        if (!m_targetIcon.HasDrawnObject)
        {
            DrawnObject.CreateIcon_ForNGUI(PrefabDB.GetPrefab(Game.Instance.CurrentLevel.Data.LevelCompletion_PrefabName), m_targetIcon, false);
        }
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }
}
