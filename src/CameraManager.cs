using UnityEngine;

/// <summary>
/// The camera over the board. It can follow an object, keeping it in the middle of the part of
/// the screen that menus leave free.
/// </summary>
public class CameraManager : MonoBehaviour
{
    const float k_followSpeed = 10f;

    static CameraManager s_instance;

    UnityEngine.Camera m_camera;
    DrawnObject        m_followTarget;
    bool               m_snapToTarget;
    Vector3            m_centerOffset;

    /// <summary>
    /// The scene's camera manager, made with its camera when the scene has none.
    /// </summary>
    public static CameraManager Instance {
        get {
            if( s_instance == null ) {
                GameObject obj = new GameObject( "CameraManager" );
                s_instance = obj.AddComponent<CameraManager>();
                s_instance.m_camera = obj.AddComponent<UnityEngine.Camera>();
            }
            return s_instance;
        }
    }

    public static UnityEngine.Camera Camera { get { return Instance.m_camera; } }

    /// <summary>
    /// Follows the object until another is set or it goes; snap jumps there instead of gliding.
    /// </summary>
    public void SetFollowTarget( DrawnObject target, bool snap )
    {
        m_followTarget = target;
        m_snapToTarget = snap;
    }

    /// <summary>
    /// How many screen pixels menus cover on each side; the target is kept in the middle of the
    /// rest. With 400 pixels covered at the bottom the camera looks 200 pixels below the target.
    /// </summary>
    public void SetCameraCenterOffset( int left, int right, int bottom, int top = 0 )
    {
        Vector3 center = new Vector3( Screen.width / 2f, Screen.height / 2f, 0f );
        m_centerOffset = m_camera.ScreenToWorldPoint( center + new Vector3( ( left - right ) / 2f, ( bottom - top ) / 2f, 0f ) ) - m_camera.ScreenToWorldPoint( center );
    }

    public void LateUpdate_Custom()
    {
        if( m_followTarget == null ) { return; }

        Vector3 goal = m_followTarget.DrawnCenter - m_centerOffset;
        goal.z = m_camera.transform.position.z;
        m_camera.transform.position = m_snapToTarget ? goal : Vector3.MoveTowards( m_camera.transform.position, goal, k_followSpeed * Time.deltaTime );
    }
}
