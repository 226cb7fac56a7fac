/*
 * Victory screen for a challenge level. Init shows the reward's icon, name, Dragon Power when the
 * reward is a monster, the gem price of doubling and the elapsed time. The player can either take
 * the reward once (OK) or pay gems to take it twice. Either choice sets uiLocked, which blocks
 * further clicks, then returns to the map after a delay through BringHomeMenuDone. The delay is
 * 0.5 s for OK and 2.5 s for doubling, so the icon animation can play.
 */
using UnityEngine;
using System.Collections;

public class Component_NGUI_ChallengeVictory : MonoBehaviour
{
    public Component_NGUI_DrawnObjectIcon DrawnObjectIcon;
    public Component_NGUI_DrawnObjectIcon DoubledDrawnObjectIcon;
	public UILabel RewardDescription;
    public UILabel RewardSubdescription;
    public UILabel TimeElapsedLabel;
    public UILabel GemCost;
    public UIWidget DoubleParticleLocator;

    /// <summary>
    /// Set once a reward has been granted. A failed double attempt leaves it clear, so the player
    /// can still choose again.
    /// </summary>
    private bool uiLocked;

	public void Init(MatchObjectDefinition objectDefinition)
	{
        DrawnObject.CreateIcon_ForNGUI(PrefabDB.GetPrefab(objectDefinition.PrefabName), DrawnObjectIcon, false, false, RenderQueueModifierID.FRONT);
        // A second icon of the same prefab is created hidden. ShowDoubleDragonEffect reveals it
        // when the reward is doubled.
        DrawnObject.CreateIcon_ForNGUI(PrefabDB.GetPrefab(objectDefinition.PrefabName), DoubledDrawnObjectIcon, false, false, RenderQueueModifierID.FRONT);
        DoubledDrawnObjectIcon.gameObject.SetActive(false);

        GemCost.text = Game.Instance.CurrentLevel.Data.ChallengeRewardDupeCostGems.ToString();
        RewardDescription.text = objectDefinition.Name;

        if (objectDefinition.IsAMonsterDef) {
            RewardSubdescription.text = objectDefinition.AsMonsterDef.DragonPower.ToString() + " Dragon Power";
            RewardSubdescription.gameObject.SetActive(true);
        } else {
            RewardSubdescription.gameObject.SetActive(false);
        }

        // Negative elapsed times are clamped to zero before formatting.
        TimeElapsedLabel.text = Component_NGUI_LevelTimer.FormatTimeSpan(System.TimeSpan.FromSeconds(Mathf.Max(Singleton<GGChallengeLevelController>.Instance.TotalTimeTaken, 0)));
	}

    public void OnOKClicked()
    {
        // Blocks a second grant if OK is clicked again before the scene leaves.
        if (uiLocked) return;
        SaveLoad.AddItemToSavedBringHomeRewards(Game.Instance.CurrentLevel.Data.ChallengeReward.PrefabName);
        uiLocked = true;
        StartCoroutine(ReturnToMapAfterDelay(0.5f));
    }

    private IEnumerator ReturnToMapAfterDelay(float delayInSeconds)
    {
        yield return new WaitForSeconds(delayInSeconds);
        Game.Instance.CurrentLevel.BringHomeMenuDone();
    }

    private void ShowDoubleDragonEffect()
    {
        DoubledDrawnObjectIcon.gameObject.SetActive(true);
        float xOffset = 170f;
        // The two icons slide 170 units apart in opposite directions over 0.2 s, so the two copies
        // appear side by side.
        LeanTween.moveLocal(DoubledDrawnObjectIcon.gameObject, DoubledDrawnObjectIcon.transform.localPosition + (xOffset * Vector3.right), .2f).setEase(LeanTweenType.easeInOutQuad);
        LeanTween.moveLocal(DrawnObjectIcon.gameObject, DrawnObjectIcon.transform.localPosition - (xOffset * Vector3.right), .2f).setEase(LeanTweenType.easeInOutQuad);
        StartCoroutine(ReturnToMapAfterDelay(2.5f));
    }

    public void OnDoubleRewardsClicked()
    {
        if (uiLocked) return;
        var cost = Game.Instance.CurrentLevel.Data.ChallengeRewardDupeCostGems;
        // When the player can't afford it, only the prompt is shown. Nothing is charged or
        // granted, and the UI stays unlocked.
        if (!Currencies.CanAfford(CurrencyID.Premium, cost)) {
            Currencies.ShowNotEnoughPremiumCurrency();
        } else {
            Currencies.Charge(CurrencyID.Premium, cost);
            // Two separate adds grant the reward twice.
            SaveLoad.AddItemToSavedBringHomeRewards(Game.Instance.CurrentLevel.Data.ChallengeReward.PrefabName);
            SaveLoad.AddItemToSavedBringHomeRewards(Game.Instance.CurrentLevel.Data.ChallengeReward.PrefabName);
            uiLocked = true;
            ShowDoubleDragonEffect();
            Singleton<AudioManager>.Instance.Play(Singleton<AudioManager>.Instance.SFX_Challenge_DoubleReward);
            Tween.ShakeCamera(2f);
            Globals.CreateParticlesOverUI("ParticleRoot_StarSlam", DoubleParticleLocator, DoubleParticleLocator.gameObject);
            BrataRen.MergeDragons.GGAnalyticsHelper.SendEconSpendEvent(CurrencyID.Premium,
                BrataRen.MergeDragons.EnumEconSpendType.DOUBLE_REWARD, Game.Instance.CurrentLevel.ID, null, -1, cost);
        }
    }
}
