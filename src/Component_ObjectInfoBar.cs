using UnityEngine;

/// <summary>
/// The bar on the level's HUD that tells of the object selected on the board: its name, level and
/// description. Its action button sends a dragon summoned from its camp back home.
/// </summary>
public class Component_ObjectInfoBar : MonoBehaviour
{
    public UILabel m_nameLabel;
    public UILabel m_levelLabel;
    public UILabel m_descriptionLabel;
    public GameObject m_actionButton;

    DrawnObject m_shownObject;

    /// <summary>
    /// Called when an object on the board is selected.
    /// </summary>
    public void ShowInfo(DrawnObject drawnObject)
    {
        m_shownObject = drawnObject;
        m_nameLabel.text = drawnObject.Definition.Name;
        m_levelLabel.text = drawnObject.Definition.GetVisibleLevelText();
        m_descriptionLabel.text = drawnObject.Definition.DescriptionShort_Base;
        m_actionButton.SetActive(SummonedDragon() != null);
    }

    public void ClearInfo()
    {
        m_shownObject = null;
        m_nameLabel.text = string.Empty;
        m_levelLabel.text = string.Empty;
        m_descriptionLabel.text = string.Empty;
        m_actionButton.SetActive(false);
    }

    public void UpdateVisibilityOfInfoBarBasedOnCurrentState()
    {
        Singleton<InLevel_UIEventHandler>.Instance.ObjectInforBar_Container.SetActive(Game.Instance.ShowingObjectInfoBar);
    }

    public void TryTriggerObjectAction()
    {
        Monster dragon = SummonedDragon();
        if (dragon == null)
        {
            return;
        }
        OwnedMonsterManager.UnSummon(dragon);
        ClearInfo();
    }

    /// <summary>
    /// The object shown when it is a dragon summoned away from its camp; otherwise null.
    /// </summary>
    Monster SummonedDragon()
    {
        if (m_shownObject == null || m_shownObject.AsMonster == null || !m_shownObject.AsMonster.Summoned)
        {
            return null;
        }
        return m_shownObject.AsMonster;
    }
}
