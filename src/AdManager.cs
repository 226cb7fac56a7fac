/*
 * Holds static rewarded-ad state and checks. As written, Ready and MeetsCriteriaForShowingAd both
 * return false, and TryShowRewardedAd takes its prefabs without acting on them.
 */
using BrataRen.MergeDragons;
using UnityEngine;

public class AdManager
{
    public const int k_hoursBetweenAds = 24;
    public const int k_daysTimeoutFromSpendToAd = 14;
    public const int k_daysTimeoutFromGameStart = 8;

    static GameObject m_nextRewardPrefab1;
    static GameObject m_nextRewardPrefab2;


    public static bool Ready
    {
        get
        {
            return false;
        }
    }
    public static void TryShowRewardedAd(GameObject rewardPrefab1, GameObject rewardPrefab2 = null)
    {

    }

    /// <summary>
    /// HUD_Button_Ad reads this as WantsToShow, so false keeps that button from asking to show.
    /// </summary>
    public static bool MeetsCriteriaForShowingAd()
    {
        return false;
    }

    public static bool AdIsPlaying = false;
}
