using System;
using UnityEngine;

/// <summary>
/// The clock of a challenge level: shows the time the challenge has left, as minutes:seconds.
/// </summary>
public class Component_NGUI_LevelTimer : MonoBehaviour
{
    public UILabel m_timeLabel;

    /// <summary>
    /// Whole minutes and seconds, e.g. 95 s gives "1:35"; an hour or more stays in minutes.
    /// </summary>
    public static string FormatTimeSpan(TimeSpan timeSpan)
    {
        return string.Format("{0}:{1:00}", (int)timeSpan.TotalMinutes, timeSpan.Seconds);
    }

    void Update()
    {
        // Time run out shows as 0:00, not as a negative time.
        float secondsLeft = Mathf.Max((float)Singleton<GGChallengeLevelController>.Instance.TimeLeftInSeconds, 0f);
        m_timeLabel.text = FormatTimeSpan(TimeSpan.FromSeconds(secondsLeft));
    }
}
