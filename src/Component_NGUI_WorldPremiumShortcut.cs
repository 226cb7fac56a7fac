/*
 * Shows a premium-currency shortcut on the world screen, but only when the player has at least 30
 * level stars. Tapping it logs a UI analytics event and opens the premium currency menu.
 */
using UnityEngine;

[RequireComponent(typeof(BoxCollider))]
public class Component_NGUI_WorldPremiumShortcut : MonoBehaviour {

	public Component_NGUI_DrawnObjectIcon m_mainIcon;
	private static int k_LEVEL_STARS_TO_UNLOCK = 30;

	void Awake() {
		if (LevelDataManager.TotalLevelStarsEarned < k_LEVEL_STARS_TO_UNLOCK) {
			gameObject.SetActive(false);
		}
	}

	void Start() {
		if( ! m_mainIcon.HasDrawnObject ) {
			DrawnObject.CreateIcon_ForNGUI(PrefabDB.GetPrefab("PremiumPack_Large"), m_mainIcon, false);
		}
	}
	
	public void Event_Tapped() {
		BrataRen.MergeDragons.GGAnalyticsHelper.SendUIEvent("World", "PremiumShortcut");
		Component_NGUI_PremiumCurrencyMenu.TriggerMenu();
	}

}
