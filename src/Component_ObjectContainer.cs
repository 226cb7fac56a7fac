using UnityEngine;

/**
 * Gets its owning DrawnObject and passes information about the active objects
 * back to it. This is necessarily triggered from the DrawnObject, so that
 * it activates the object at the appropriate time.
 */
public class Component_ObjectContainer : MonoBehaviour {
	public GameObject m_object;
	public DrawnObject m_owner;

	/// <summary>
	/// The owner must be the direct parent; a root object has a null parent and throws here.
	/// </summary>
	void Awake() {
		m_owner = transform.parent.gameObject.GetComponent<DrawnObject>();
		if (m_owner != null) {
			m_owner.ObjContainer = this;
		}
		else {
			GuiManager.ErrorMessage("Component_ObjectContainer is trying to find its DrawnObject but it cannot find it. Make sure this is exactly one step below the DrawnObject in the hierarchy, or update the functionality of how we search for the DrawnObject.");
		}
	}

	/// <summary>
	/// All three methods do nothing when m_object is unset.
	/// </summary>
	public void SetActive(bool active) {
		if (m_object != null) {
			m_object.SetActive(active);
		}
	}

	public void ActivateObject() {
		if (m_object != null) {
			m_object.SetActive(true);
		}
	}

	public void DeactivateObject() {
		if (m_object != null) {
			m_object.SetActive(false);
		}
	}
}
