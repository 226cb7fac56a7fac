using UnityEngine;

/// <summary>
/// Keeps its object at a set scale, putting it back at the end of each frame if something else
/// changed it.
/// </summary>
public class Component_MaintainScale : MonoBehaviour
{
    Vector3 m_scale = Vector3.one;

    void Awake()
    {
        m_scale = transform.localScale;
    }

    public void SetNewScale( Vector3 scale )
    {
        m_scale = scale;
        transform.localScale = scale;
    }

    void LateUpdate()
    {
        transform.localScale = m_scale;
    }
}
