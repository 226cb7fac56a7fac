/*
 * Shows the modal about mystic cloud locks, with two icons built from fixed prefabs. Start builds
 * an icon only when its slot has none yet, and Show fetches the transitioner on first use.
 */
using UnityEngine;

public class Modal_MysticCloudLock : MonoBehaviour
{
    public Component_NGUI_DrawnObjectIcon m_drawnIcon_lock;
    public Component_NGUI_DrawnObjectIcon m_drawnIcon_howTo;
    
    private Component_NGUI_UITransition m_transitioner;
    
    public void Show()
    {
        if (m_transitioner == null) m_transitioner = GetComponent<Component_NGUI_UITransition>();
        m_transitioner.Show();
    }

    public void Hide()
    {
        m_transitioner.Hide();
    }

    void Start()
    {
        if(!m_drawnIcon_lock.HasDrawnObject)
        {
            DrawnObject.CreateIcon_ForNGUI(PrefabDB.GetPrefab("MysticCloud_LockAndCloudsImage"), m_drawnIcon_lock, false);
        }
        if (!m_drawnIcon_howTo.HasDrawnObject)
        {
            DrawnObject.CreateIcon_ForNGUI(PrefabDB.GetPrefab("MysticCloud_HowToUnlock"), m_drawnIcon_howTo, false);
        }
    }
}
