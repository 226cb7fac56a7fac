using System.Collections.Generic;

/// <summary>
/// The loading progress: each part of loading reports how much of it is done, and the progress
/// bar shows the sum, one share (Game.k_loadProgressInc) a part.
/// </summary>
public static class LoadScript
{
    // A part that loads over several frames reports again each frame, so its latest report
    // replaces the one before rather than adding to it.
    private static Dictionary<LoadScriptID, float> s_partsDone = new Dictionary<LoadScriptID, float>();

    public static void IncLoadProgress(LoadScriptID part, float partDone = 1f)
    {
        s_partsDone[part] = partDone;

        float sharesDone = 0f;
        foreach (float done in s_partsDone.Values)
        {
            sharesDone += done;
        }

        Game.Instance.m_loadProgress = UnityEngine.Mathf.Min(1f, sharesDone * Game.k_loadProgressInc);
        GameLoader.Instance.ShowProgress(Game.Instance.m_loadProgress);
    }

    /// <summary>
    /// Forgets the parts reported, so that a later load starts from nothing.
    /// </summary>
    public static void CleanUpAfterLoad()
    {
        s_partsDone.Clear();
    }
}
