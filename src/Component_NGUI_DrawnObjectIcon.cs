using UnityEngine;

/// <summary>
/// A spot in the NGUI layout where a board object is drawn as an icon; DrawnObject.CreateIcon_ForNGUI
/// puts the icon here and sizes it by m_scale.
/// </summary>
public class Component_NGUI_DrawnObjectIcon : MonoBehaviour
{
    public float m_scale = 1f;

    DrawnObject m_drawnObj;

    /// <summary>
    /// The object drawn here; null until one is made and once it is destroyed.
    /// </summary>
    public DrawnObject DrawnObj
    {
        get { return m_drawnObj; }
        set { m_drawnObj = value; }
    }

    public bool HasDrawnObject
    {
        get { return m_drawnObj != null; }
    }
}
