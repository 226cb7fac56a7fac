using System;
using UnityEngine;

/// <summary>
/// The clock of a challenge level. It counts down while the level is being played, from when the
/// intro is closed; at zero it stops and offers more time, and turning the offer down loses the
/// level. The first time boost of a level is free. Until the player has won a challenge, each
/// challenge level also runs the shop tutorial, which puts the "shop_tutorial" items in the shop.
/// </summary>
public class GGChallengeLevelController : Singleton<GGChallengeLevelController>
{
    public enum TutorialState
    {
        Disabled,
        ShowShopButton,
        ShopIsOpen,
    }

    const int k_timeBoostCostGems = 50;
    const float k_timeAwardedSeconds = 60f;

    public TutorialState ShopTutorialState = TutorialState.Disabled;
    public float TimeLeftInSeconds;
    public float TotalTimeTaken;

    private bool m_running;
    private bool m_outOfTime;
    private int m_timeBoostsBought;

    public void Init(TimeSpan timeLimit)
    {
        TimeLeftInSeconds = (float)timeLimit.TotalSeconds;
        TotalTimeTaken = 0;
        m_timeBoostsBought = 0;
        m_outOfTime = false;
        m_running = true;

        // The intro's countdown is a modal of the level's UI beside the intro, as the scene had it,
        // hidden until the intro's StartLevel shows it.
        InLevel_UIEventHandler ui = Singleton<InLevel_UIEventHandler>.Instance;
        GameObject countdown = ui.Component_NGUI_ModalChallengeIntro.ModalCountdown;
        countdown.transform.SetParent(ui.transform, false);
        countdown.SetActive(false);
        if (countdown.GetComponent<Component_NGUI_ModalChallengeCountdown>() == null)
        {
            countdown.AddComponent<Component_NGUI_ModalChallengeCountdown>();
        }

        ShopTutorialState = TutorialState.Disabled;
        if (!HasWonAChallenge())
        {
            ShopTutorialState = TutorialState.ShowShopButton;
            Singleton<InLevel_UIEventHandler>.Instance.ShowChallengeLevelsShopTutorialBackground();
        }
    }

    public void SetAsDisabled()
    {
        m_running = false;
        ShopTutorialState = TutorialState.Disabled;
    }

    public int GetTimeBoostCost()
    {
        return m_timeBoostsBought == 0 ? 0 : k_timeBoostCostGems;
    }

    public float GetTimeAwarded()
    {
        return k_timeAwardedSeconds;
    }

    /// <summary>
    /// Pays for the boost and adds its time. A player who can't pay gets the not-enough-gems prompt
    /// and the question again.
    /// </summary>
    public void OnExtraTimePurchased()
    {
        int cost = GetTimeBoostCost();
        if (!Currencies.CanAfford(CurrencyID.Premium, cost))
        {
            Currencies.ShowNotEnoughPremiumCurrency();
            Singleton<InLevel_UIEventHandler>.Instance.ModalBuyTime.gameObject.SetActive(true);
            return;
        }
        if (cost > 0)
        {
            Currencies.Charge(CurrencyID.Premium, cost);
        }
        m_timeBoostsBought++;
        TimeLeftInSeconds += GetTimeAwarded();
        m_outOfTime = false;
        Game.Instance.CurrentLevel.ActivePausers.Remove(this);
        Singleton<InLevel_UIEventHandler>.Instance.TimeUpBanner.SetActive(false);
    }

    /// <summary>
    /// Turning down more time only matters once the clock has run out: the level is lost.
    /// </summary>
    public void OnExtraTimeCancelled()
    {
        if (m_outOfTime)
        {
            m_running = false;
            Game.Instance.Defeated();
        }
    }

    void Update()
    {
        if (!m_running || m_outOfTime || !Game.InLevelOrHome || Game.IsModalShowingInLevel || Game.PausedByPlayer
            || Singleton<InLevel_UIEventHandler>.Instance.Component_NGUI_ModalChallengeIntro.gameObject.activeSelf)
        {
            return;
        }
        if (Game.Instance.CurrentLevel.State != LevelStateID.Playing)
        {
            return;
        }

        TotalTimeTaken += Time.deltaTime;
        TimeLeftInSeconds -= Time.deltaTime;
        if (TimeLeftInSeconds <= 0)
        {
            TimeLeftInSeconds = 0;
            m_outOfTime = true;
            // Out of time the board stands still until time is bought or the level is lost.
            Game.Instance.CurrentLevel.ActivePausers.Add(this);
            Singleton<InLevel_UIEventHandler>.Instance.TimeUpBanner.SetActive(true);
            Singleton<InLevel_UIEventHandler>.Instance.ShowBuyTimePopup();
        }
    }

    static bool HasWonAChallenge()
    {
        foreach (LevelData level in LevelDataManager.LevelData.Values)
        {
            if (level.IsChallenge && level.TimesWon > 0)
            {
                return true;
            }
        }
        return false;
    }
}
