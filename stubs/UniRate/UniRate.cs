// Stand-in for UniRate, the plugin that asks the player to rate the app. It keeps in PlayerPrefs what the plugin
// keeps (the player rated, or declined, this version) and answers ShouldPromptForRating from that. There is no
// native alert and no store: the prompt and the store's rating page are written to the log as the device would
// open them. The prompt's buttons are the plugin's messages to the "UniRate" object, delivered as taps:
// `UniRate UniRateUserWantsToRate`, `UniRate UniRateUserWantsToRemind`, `UniRate UniRateUserDeclinedPrompt`; only
// an answer to a shown prompt is reported to the game.
using UnityEngine;

public class UniRate : MonoBehaviour
{
    public enum Error
    {
        BundleIdDoesNotMatchAppStore,
        AppNotFoundOnAppStore,
        NotTheLatestVersion,
        NetworkError,
        AppStoreIDNotFound
    }

    public delegate void OnUniRateFaildDelegate(Error error);

    public event OnUniRateFaildDelegate OnUniRateFaild;

    public delegate void OnUserAnswerDelegate();

    public event OnUserAnswerDelegate OnUserAttemptToRate;
    public event OnUserAnswerDelegate OnUserWantReminderToRate;
    public event OnUserAnswerDelegate OnUserDeclinedToRate;

    static UniRate s_instance;
    bool m_prompting;

    public static UniRate Instance
    {
        get
        {
            if (s_instance == null)
            {
                GameObject go = new GameObject("UniRate");
                DontDestroyOnLoad(go);
                s_instance = go.AddComponent<UniRate>();
            }
            return s_instance;
        }
    }

    static string RatedKey
    {
        get { return "UniRate_Rated_" + Application.version; }
    }

    static string DeclinedKey
    {
        get { return "UniRate_Declined_" + Application.version; }
    }

    public bool ShouldPromptForRating()
    {
        return PlayerPrefs.GetInt(RatedKey, 0) == 0 && PlayerPrefs.GetInt(DeclinedKey, 0) == 0;
    }

    public void PromptIfNetworkAvailable()
    {
        m_prompting = true;
        Debug.Log("[UniRate] Rating prompt shown");
    }

    public void OpenRatePage()
    {
        PlayerPrefs.SetInt(RatedKey, 1);
        PlayerPrefs.Save();
        Debug.Log("[UniRate] Store rating page opened");
    }

    // The prompt's "Rate" button: the store's rating page opens.
    void UniRateUserWantsToRate()
    {
        OpenRatePage();
        Answered(OnUserAttemptToRate);
    }

    // The prompt's "Not now" button: the plugin asks again later.
    void UniRateUserWantsToRemind()
    {
        Answered(OnUserWantReminderToRate);
    }

    // The prompt's "No thanks" button; the game sends it too (SendMessage) when the player declines to rate.
    void UniRateUserDeclinedPrompt()
    {
        PlayerPrefs.SetInt(DeclinedKey, 1);
        PlayerPrefs.Save();
        Answered(OnUserDeclinedToRate);
    }

    void Answered(OnUserAnswerDelegate answer)
    {
        if (m_prompting && answer != null)
            answer();
        m_prompting = false;
    }
}
