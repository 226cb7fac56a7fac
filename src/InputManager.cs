using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Taps and drags on the board. A tap arrives during the frame and is acted on once, late in the
/// frame, unless the game is paused; the tapped object becomes the selected one, which the
/// object info bar tells of and looped particles mark until another is selected or it goes.
/// A board object pressed and moved follows the finger and is dropped into the cell under it, or
/// goes back to its own cell when that one is taken or off the board; dropped where it joins two
/// or more alike, they merge. A drag that starts on empty board pans the camera, unless the
/// scroll lock is on.
/// </summary>
public static class InputManager
{
    const string k_selectedParticles = "ParticleRoot_Selected";
    // How far, in world units, the finger moves before a press becomes a drag.
    const float  k_dragThreshold     = 0.25f;

    static DrawnObject s_tappedThisFrame;
    static DrawnObject s_selectedObject;

    static DrawnObject s_pressedObject;
    static Vector3     s_pressedFrom;
    static Vector3     s_fingerDownAt;
    static bool        s_dragging;
    static bool        s_released;
    static DrawnObject s_droppedThisFrame;
    static bool        s_panning;
    static Vector3     s_panGrabPoint;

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

    public static void ObjectPressed( DrawnObject drawn )
    {
        s_pressedObject = drawn;
        s_pressedFrom = drawn.transform.position;
        s_fingerDownAt = PointerOnBoard();
        s_dragging = false;
        s_released = false;
    }

    public static void ObjectReleased( DrawnObject drawn )
    {
        if( drawn == s_pressedObject ) { s_released = true; }
    }

    public static void LateUpdate_Custom()
    {
        if( Game.IsSimulationPaused() ) {
            CancelDrag();
            return;
        }

        UpdateDrag();
        UpdatePan();

        if( s_tappedThisFrame == null || s_tappedThisFrame == s_droppedThisFrame ) { return; }

        SelectedObject = s_tappedThisFrame;
        Singleton<InLevel_UIEventHandler>.Instance.ObjectInfoBar.ShowInfo( s_tappedThisFrame );
        s_tappedThisFrame.TapAction();
    }

    static Vector3 PointerOnBoard()
    {
        Vector3 point = CameraManager.Camera.ScreenToWorldPoint( Input.mousePosition );
        return new Vector3( point.x, point.y, 0f );
    }

    static void UpdateDrag()
    {
        if( s_pressedObject == null ) { return; }
        if( !s_pressedObject.Verify() || s_pressedObject.IsDying() ) {
            s_pressedObject = null;
            return;
        }

        Vector3 point = PointerOnBoard();
        if( !s_dragging && Vector3.Distance( point, s_fingerDownAt ) > k_dragThreshold ) {
            s_dragging = true;
            CameraManager.Instance.SetFollowTarget( null, false );
        }
        if( s_dragging ) { s_pressedObject.SetRootPosition( point ); }
        if( !s_released ) { return; }

        DrawnObject dropped = s_pressedObject;
        s_pressedObject = null;
        if( s_dragging ) { Drop( dropped, point ); }
    }

    /// <summary>
    /// Into the cell under the point when it is free (or the object's own), else back where it
    /// was; then it merges with the alike objects it joins.
    /// </summary>
    static void Drop( DrawnObject drawn, Vector3 point )
    {
        s_droppedThisFrame = drawn;
        LevelUtils.Stats.movesCount++;

        Cell cell = Singleton<Board>.Instance.GetCell( Mathf.FloorToInt( point.x / Board.k_cellSize ), Mathf.FloorToInt( point.y / Board.k_cellSize ) );
        if( cell != null && ( cell.Meta.IsFree || cell.Meta.Occupant == drawn ) ) { drawn.PlaceInMetaCell( cell.Meta ); }
        else                                                                         { PutBack( drawn ); }

        // Five or more merge five, three or four merge three: the dropped object and the nearest of the rest.
        List<DrawnObject> group = Singleton<Board>.Instance.GetConnectedAlike( drawn );
        if( group.Count < 3 ) { return; }
        drawn.MatchPartners = group.GetRange( 1, group.Count >= 5 ? 4 : 2 );
        drawn.TryActivateMatch();
    }

    static void CancelDrag()
    {
        if( s_pressedObject != null && s_dragging && s_pressedObject.Verify() ) { PutBack( s_pressedObject ); }
        s_pressedObject = null;
        s_panning = false;
    }

    /// <summary>
    /// Back into its own cell, or where it was pressed when it stands in none.
    /// </summary>
    static void PutBack( DrawnObject drawn )
    {
        if( drawn.m_metaCell != null ) { drawn.PlaceInMetaCell( drawn.m_metaCell ); }
        else                           { drawn.SetRootPosition( s_pressedFrom ); }
    }

    /// <summary>
    /// The point of the board first touched stays under the finger.
    /// </summary>
    static void UpdatePan()
    {
        if( Input.GetMouseButtonDown( 0 ) && s_pressedObject == null && s_droppedThisFrame == null ) {
            s_panning = !Game.Instance.ScrollLockActive;
            s_panGrabPoint = PointerOnBoard();
        }
        if( !s_panning ) { return; }
        if( !Input.GetMouseButton( 0 ) ) {
            s_panning = false;
            return;
        }

        CameraManager.Instance.SetFollowTarget( null, false );
        Transform cameraTransform = CameraManager.Camera.transform;
        cameraTransform.position = cameraTransform.position + ( s_panGrabPoint - PointerOnBoard() );
    }

    /// <summary>
    /// The frame's tap is used up, whether or not it was acted on.
    /// </summary>
    public static void FinalUpdate()
    {
        s_tappedThisFrame = null;
        s_droppedThisFrame = null;
    }
}
