/*
 * Fills the challenge intro modal with the goal text, the target item's icon and count (such as
 * "x3") and the time limit. StartLevel closes the modal and starts the level.
 */
using UnityEngine;

public class Component_NGUI_ModalChallengeIntro : MonoBehaviour
{
    public UILabel Title;
    public UILabel Make;
    public UILabel TimeLimit;
    public Component_NGUI_DrawnObjectIcon ItemTarget;
    public UILabel ItemTargetCount;

    public GameObject ModalCountdown;

    public void Init(LevelData levelData)
    {
		Title.text = I2.Loc.ScriptLocalization.Script.Challenge_Start_Goal;
        Make.text = I2.Loc.ScriptLocalization.Script.Challenge_Start_Make;

        DrawnObject.CreateIcon_ForNGUI(
            PrefabDB.GetPrefab(levelData.LevelCompletion_PrefabName),
            ItemTarget, false, true, RenderQueueModifierID.FRONT);

        ItemTargetCount.text = string.Format("x{0}", levelData.LevelCompletion_PrefabAmount);

        TimeLimit.text = Component_NGUI_LevelTimer.FormatTimeSpan(levelData.ChallengeTimeLimit);
    }

    public void StartLevel()
    {
        gameObject.SetActive(false);
        var playTips = Game.Instance.CurrentLevel.ShowLevelStartTipAndStartMusic();

        // The countdown modal opens only when the level reports that it showed no start tip.
        if (!playTips)
            ModalCountdown.SetActive(true);
    }
}
