using System.Collections;
using UnityEngine;
using BrataRen.MergeDragons;

/// <summary>
/// The start-up screen: the splash with its progress bar while the game data loads. It keeps
/// the start-up scene's objects across scene loads, and once Game has loaded its data it loads
/// the world map and then hides the splash.
/// </summary>
public class GameLoader : Singleton<GameLoader>
{
    public GameObject Splash;
    public UISlider ProgressBar;
    public UILabel Label_DebugLoadText;

    void Awake()
    {
        // The start-up scene's objects last the whole game: this, Game, and the live event
        // manager that Game loads.
        DontDestroyOnLoad(gameObject);
        DontDestroyOnLoad(Game.Instance.gameObject);
        DontDestroyOnLoad(Singleton<GGEventManager>.Instance.gameObject);

        Label_DebugLoadText.gameObject.SetActive(Debug.isDebugBuild);
    }

    public void ShowSplashAndProgressBar()
    {
        Splash.SetActive(true);
        ShowProgress(0f);
        StartCoroutine(Coroutine_LeaveSplashWhenLoaded());
    }

    private IEnumerator Coroutine_LeaveSplashWhenLoaded()
    {
        while (!Game.Instance.m_gameDataLoaded)
        {
            yield return null;
        }

        // Nothing has been shown yet that could be saved.
        Game.Instance.Request_LoadWorldMap(false);

        // The splash covers the load until the world map is up.
        while (Game.GameState != GameStateID.WorldMap)
        {
            yield return null;
        }
        Splash.SetActive(false);
    }

    public void ShowProgress(float progress)
    {
        ProgressBar.value = progress;
    }

    /// <summary>
    /// Logs the load step; debug builds also show it under the progress bar.
    /// </summary>
    public void TryShowDebugLoadText(string text)
    {
        Debug.Log("Loading: " + text);
        Label_DebugLoadText.text = text;
    }
}
