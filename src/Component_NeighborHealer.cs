/*
 * Counts down on a live DrawnObject and then heals its neighbours. It waits 10 seconds, plays a
 * pulse effect and sound, and waits another 0.75 seconds. Then it marks itself dying and asks its
 * anchor cell to heal the neighbours. Tapping skips straight to the effect. If the object is still
 * dead, it waits until a neighbour's healing heals it, and then starts the countdown.
 */
using UnityEngine;

public class Component_NeighborHealer : MonoBehaviour {
  
	private bool m_initialized = false;

    /// <summary>
    /// Here "healed" means only that the drawn object is not Dead.
    /// </summary>
    private bool IsSelfHealed {
        get { return ! m_drawnObject.Dead; }
    }

	private DrawnObject m_drawnObject = null;

	NeighborHealStateID m_state = NeighborHealStateID.INACTIVE;
	/// <summary>
	/// The same timer is used for both waits. It starts at 10 seconds and is reset to 0.75 seconds
	/// in the PlayVFX step.
	/// </summary>
	Timer m_delayTimer = new Timer(10f);

	private void Start() {
		m_drawnObject = gameObject.GetComponent<DrawnObject>();
		if (m_drawnObject == null) {
			GuiManager.ErrorMessage("Component_NeighborHealer couldn't find DrawnObject.");
			Destroy(this);
		}
        else if (m_drawnObject.IsIcon)
        {
            Destroy(this);
        }
    }

	// Called on the first update; starts the countdown if we are already healed
	private void Init() {
        // A dead object stays INACTIVE. Only NeighborWasHealed can move it forward from there.
        if ( IsSelfHealed ) {
            m_state = NeighborHealStateID.CountDownBeforeVFX;
        }
        m_initialized = true;
	}

	void Update() {
		if (Game.IsSimulationPaused() ) { return; }
		if (m_drawnObject.IsDying()) { return; }
		// Init
		if (! m_initialized) {
			Init();
			// The first update only initialises, so the countdown starts on the following frame.
			return;
		}
		// Ready to start
		if (m_state == NeighborHealStateID.INACTIVE) { return; }
		// Intial countdown delay
		if (m_state == NeighborHealStateID.CountDownBeforeVFX) {
			if (m_delayTimer.Going) m_delayTimer.Update( Time.deltaTime );
			else                    m_state = NeighborHealStateID.PlayVFX;
		}
		// Play VFX
		else if (m_state == NeighborHealStateID.PlayVFX) {
			Globals.CreateFromPrefabAt("ParticleRoot_NeighborHealPulse", m_drawnObject.Root.transform.position);
			Singleton<AudioManager>.Instance.PlayAt(Singleton<AudioManager>.Instance.SFX_ActivateNeighborHealerWoosh, gameObject );
			m_state = NeighborHealStateID.CountDownToHeal;
			m_delayTimer.Set(0.75f);
		}
		// Countdown before healing
		else if (m_state == NeighborHealStateID.CountDownToHeal) {
			if (m_delayTimer.Going) m_delayTimer.Update(Time.deltaTime);
			else					HealNeighbors();
		}
		// "Do Nothing"
		else if (m_state == NeighborHealStateID.Done) {}
	}

	/// <summary>
	/// In the special case that a neighbor was healed without the background effect going off; heal ourself
	/// and go off.
	/// </summary>
	public void NeighborWasHealed() {
		if ( m_drawnObject.IsDying() ) return;
		if ( IsSelfHealed ) return;

		HealSelf();
		m_state = NeighborHealStateID.CountDownBeforeVFX;
    }

	public void Tapped() {
		// This relies on the enum order. Only INACTIVE or CountDownBeforeVFX jump to the effect,
		// and a tap during the heal countdown or after it changes nothing.
		if (m_state < NeighborHealStateID.PlayVFX) {
			m_state = NeighborHealStateID.PlayVFX;
		}
	}

	private void HealSelf() {
		if( m_drawnObject.m_metaCell == null ) {
			GuiManager.ErrorMessage("Neighbor Healer had a null meta cell. " + m_drawnObject);
			return;
		}
		// Healing itself works only for objects that fill exactly one cell. Anything larger is
		// reported and left dead.
		if( m_drawnObject.m_metaCell.Area != 1 ) {
			GuiManager.ErrorMessage("Neighbor Healer had a meta cell with area not 1. This case is not handled yet. " + m_drawnObject + ", " + m_drawnObject.m_metaCell);
			return;
		}

		m_drawnObject.m_metaCell.Anchor.TryInstantHeal();
	}

	private void HealNeighbors() {
		// Once this is dying, Update and NeighborWasHealed both return early. Setting state to
		// Done below ends the sequence.
		m_drawnObject.TrySetToSetToDying(DeathReasonID.PurposeFulfilled);

		bool healing = m_drawnObject.m_metaCell.Anchor.TryInfiniteHealNeighbors();

		if (healing) Singleton<AudioManager>.Instance.PlayAt(Singleton<AudioManager>.Instance.SFX_ActivateNeighborHealer, gameObject);
		m_state = NeighborHealStateID.Done;
	}
}
