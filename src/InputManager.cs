/// <summary>
/// Taps on board objects. A tap arrives during the frame and is acted on once, late in the
/// frame, unless the game is paused; the tapped object becomes the selected one.
/// </summary>
public static class InputManager
{
    static DrawnObject s_tappedThisFrame;

    public static DrawnObject SelectedObject;

    public static void ObjectTapped( DrawnObject drawn )
    {
        s_tappedThisFrame = drawn;
    }

    public static void LateUpdate_Custom()
    {
        if( s_tappedThisFrame == null || Game.IsSimulationPaused() ) { return; }

        SelectedObject = s_tappedThisFrame;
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
