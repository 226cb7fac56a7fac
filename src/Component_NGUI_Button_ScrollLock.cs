/*
 * Toggle button for the scroll lock. Its on/off state lives in Game.Instance, so it outlasts this
 * component. Init_LevelLoaded redraws the button from that stored state, and each press flips the
 * state, swaps the paired lit and dark objects, punches the visible label and plays a matching
 * sound.
 */
using UnityEngine;

public class Component_NGUI_Button_ScrollLock : MonoBehaviour {
    public GameObject Obj_LockBright;
    public GameObject Obj_LockDark;
    public GameObject Obj_ArrowsLight;
    public GameObject Obj_ArrowsDark;
    public GameObject Obj_BorderLocked;
    public GameObject Obj_BorderUnlocked;
    public GameObject Obj_LabelLocked;
    public GameObject Obj_LabelUnlocked;

    /// <summary>
    /// Forwards to the game-wide flag, so every reader of Game.Instance.ScrollLockActive sees the
    /// same value this button shows.
    /// </summary>
    public bool ScrollLockActive {
        get { return Game.Instance.ScrollLockActive; }
        set { Game.Instance.ScrollLockActive = value; }
    }

    internal void Init_LevelLoaded() {
        SetScrollLockState( ScrollLockActive );
    }

    public void SetScrollLockState( bool setScrollLockActive ) {
        if( setScrollLockActive ) { ActivateScrollLock(); } else { DeactivateScrollLock(); }
    }

    public void Event_ButtonPressed() {
        BrataRen.MergeDragons.GGAnalyticsHelper.SendUIEvent("HUD", "ScrollLockButton");

        // The state flips first, so the sound chosen below reflects the new state.
        SetScrollLockState( !ScrollLockActive );
        TomeTip.ShowGameTip( GameTipTypeID.Tip_ScreenDragLock );
        BouncingArrow.Disable( HelpArrowTypeID.ScrollLock );

        if( ScrollLockActive ) {
            Singleton<AudioManager>.Instance.Play( Singleton<AudioManager>.Instance.SFX_OptionToggleOn );
        } else {
            Singleton<AudioManager>.Instance.Play( Singleton<AudioManager>.Instance.SFX_OptionToggleOff );
        }
    }

    /// <summary>
    /// Each on/off pair gets opposite values, so exactly one of each pair is visible.
    /// DeactivateScrollLock mirrors this.
    /// </summary>
    private void ActivateScrollLock() {
        Obj_ArrowsDark.SetActive( true );
        Obj_ArrowsLight.SetActive( false );
        Obj_LockBright.SetActive( true );
        Obj_LockDark.SetActive( false );
        Obj_BorderLocked.SetActive( true );
        Obj_BorderUnlocked.SetActive( false );
        Obj_LabelLocked.SetActive( true );
        Obj_LabelUnlocked.SetActive( false );
        ScrollLockActive = true;
        
        Tween.PunchScale( Obj_LabelLocked, "ScrollLock_Active" );
    }

    private void DeactivateScrollLock() {
        Obj_ArrowsDark.SetActive( false );
        Obj_ArrowsLight.SetActive( true );
        Obj_LockBright.SetActive( false );
        Obj_LockDark.SetActive( true );
        Obj_BorderLocked.SetActive( false );
        Obj_BorderUnlocked.SetActive( true );
        Obj_LabelLocked.SetActive( false );
        Obj_LabelUnlocked.SetActive( true );
        ScrollLockActive = false;

        Tween.PunchScale( Obj_LabelUnlocked, "ScrollLock_DeActive" );
    }
}
