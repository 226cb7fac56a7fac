/// <summary>
/// Taps on board objects. A tap arrives during the frame and is acted on once, late in the
/// frame, unless the game is paused; the tapped object becomes the selected one, which the
/// object info bar tells of and looped particles mark until another is selected or it goes.
/// </summary>
public static class InputManager
{
    const string k_selectedParticles = "ParticleRoot_Selected";

    static DrawnObject s_tappedThisFrame;
    static DrawnObject s_selectedObject;

    public static DrawnObject SelectedObject {
        get { return s_selectedObject; }
        set {
            if( s_selectedObject == value ) { return; }
            if( s_selectedObject != null ) { ParticleManager.RemoveLoopedParticlesFrom( k_selectedParticles, s_selectedObject, false ); }
            s_selectedObject = value;
            if( value != null ) { ParticleManager.AddLoopedParticlesTo( k_selectedParticles, value ); }
        }
    }

    public static void ObjectTapped( DrawnObject drawn )
    {
        s_tappedThisFrame = drawn;
    }

    public static void LateUpdate_Custom()
    {
        if( s_tappedThisFrame == null || Game.IsSimulationPaused() ) { return; }

        SelectedObject = s_tappedThisFrame;
        Singleton<InLevel_UIEventHandler>.Instance.ObjectInfoBar.ShowInfo( s_tappedThisFrame );
        s_tappedThisFrame.TapAction();
    }

    /// <summary>
    /// The frame's tap is used up, whether or not it was acted on.
    /// </summary>
    public static void FinalUpdate()
    {
        s_tappedThisFrame = null;
    }
}
