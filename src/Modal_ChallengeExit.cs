using System;
using UnityEngine;

/// <summary>
/// Asked when the player tries to leave a challenge level: buy items, get more time, or exit
/// anyway. Each button runs its callback; the callbacks close the modal themselves.
/// </summary>
public class Modal_ChallengeExit : MonoBehaviour
{
    Action m_buyItemsCallback;
    Action m_getMoreTimeCallback;
    Action m_exitAnywayCallback;

    public void Init(Action buyItemsCallback, Action getMoreTimeCallback, Action exitAnywayCallback)
    {
        m_buyItemsCallback = buyItemsCallback;
        m_getMoreTimeCallback = getMoreTimeCallback;
        m_exitAnywayCallback = exitAnywayCallback;
    }

    public void Event_BuyItems()
    {
        Run(m_buyItemsCallback);
    }

    public void Event_GetMoreTime()
    {
        Run(m_getMoreTimeCallback);
    }

    public void Event_ExitAnyway()
    {
        Run(m_exitAnywayCallback);
    }

    static void Run(Action callback)
    {
        if (callback != null)
        {
            callback();
        }
    }
}
