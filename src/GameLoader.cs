using UnityEngine;
using BrataRen.MergeDragons;

/// <summary>
/// The start-up screen: the splash with its progress bar while the game data loads. It keeps
/// the start-up scene's objects across scene loads, and once Game has loaded its data it hides
/// the splash and loads the world map.
/// </summary>
public class GameLoader : Singleton<GameLoader>
{
    public GameObject Splash;
    public UISlider ProgressBar;
    public UILabel Label_DebugLoadText;

    private bool m_splashShowing;

    void Awake()
    {
        // The start-up scene's objects last the whole game: this, Game, and the live event
        // manager that Game loads.
        DontDestroyOnLoad(gameObject);
        DontDestroyOnLoad(Game.Instance.gameObject);
        DontDestroyOnLoad(Singleton<GGEventManager>.Instance.gameObject);

        Label_DebugLoadText.gameObject.SetActive(Debug.isDebugBuild);
    }

    void Update()
    {
        if (m_splashShowing && Game.Instance.m_gameDataLoaded)
        {
            m_splashShowing = false;
            Splash.SetActive(false);

            // Nothing has been shown yet that could be saved.
            Game.Instance.Request_LoadWorldMap(false);
        }
    }

    public void ShowSplashAndProgressBar()
    {
        m_splashShowing = true;
        Splash.SetActive(true);
        ShowProgress(0f);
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
