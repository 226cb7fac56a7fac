/*
 * Once the child grid has items, it resets the scroll view's drag position to the origin every
 * frame for five frames, then removes itself. Awake logs an error and removes the component if
 * there is no scroll view or no child grid.
 */
using UnityEngine;

public class ScrollView_StartItemsFlushAtOrigin : MonoBehaviour {

	private UIScrollView m_scrollView;
	private UIGrid m_grid;
	private int m_updateCount;
	
	void Awake ()
	{
		m_scrollView = GetComponent<UIScrollView> ();

		if (m_scrollView == null) {
			Kill ("ScrollView_StartItemsFlushAtOrigin was not on an object with a UIScrollView Component.");
		}

		m_grid = GetComponentInChildren<UIGrid> ();

		if (m_grid == null) {
			Kill ("ScrollView_StartItemsFlushAtOrigin was not on an object with a UIGrid as a Child Component.");
		}
	}

	void Update () 
	{
		if (m_grid.transform.childCount == 0) {
			return;
		}

		m_scrollView.SetDragAmount (0f, 0f, false);

		m_updateCount++;

		// Only frames where the grid has children count toward the five.
		if (m_updateCount >= 5) {
			Kill ();
		}
	}

	void Kill (string errorMessage = "")
	{		
		if (errorMessage != string.Empty) {
			GuiManager.ErrorMessage (errorMessage);
		}
		enabled = false;
		GameObject.Destroy (this);
	}
}
