/*
 * Shows how many more levels the player must win before the camp unlocks. It runs once in Start,
 * reading the level data. If the unlocking level is missing, it reports an error. If that level is
 * already completed, or the player has won two levels or fewer, it hides the container.
 */
using UnityEngine;

public class Component_NGUI_ToUnlockCamp : MonoBehaviour {

	public const string k_levelIDThatUnlocksCamp = "Level_Grasslands_2";
	public const int k_numLevelsToUnlockCamp = 6;
	public const int k_numLevelsBeforeWhichDoNotShow = 2;

	public GameObject m_container;

	public UILabel m_label;
	
	void Start() {
		// Destroy(this) removes only this component, so m_container keeps whatever active state it
		// had in the scene.
		if (! LevelDataManager.LevelData.ContainsKey(k_levelIDThatUnlocksCamp)) {
			GuiManager.ErrorMessage("Component_NGUI_ToUnlockCamp cannot find level that unlocks camp in level data: " + k_levelIDThatUnlocksCamp);
			Destroy(this);
			return;
		}
		int numWon = LevelDataManager.GetNumLevelsWon();

		// Don't show it if they're already unlocked the preview or are at some prior  level
		if (LevelDataManager.LevelData[k_levelIDThatUnlocksCamp].EverCompleted  ||  numWon <= k_numLevelsBeforeWhichDoNotShow) {
			m_container.SetActive(false);
			return;
		}

		// For example, with 4 levels won the label reads 2. Five wins gives 1, which also swaps
		// the plural word for the singular one.
		int numLeft = k_numLevelsToUnlockCamp - numWon;
		m_label.text = m_label.text.Replace("{0}", numLeft.ToString());
		if (numLeft == 1) {
			m_label.text = m_label.text.Replace(I2.Loc.ScriptLocalization.Script.GameLevel_Plural, 
				I2.Loc.ScriptLocalization.Script.GameLevel_Singular);		
			}
		m_container.SetActive(true);
	}

}
