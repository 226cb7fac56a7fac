/*
 * Sends named custom analytics events through Unity Analytics. Each public method writes its
 * fields into one shared static dictionary and calls SendCurrentEventData. That method sends the
 * dictionary unless tracking is disabled or the game is running in the editor, then clears it, so
 * each event carries only its own fields. A TooManyRequests result sets a flag that blocks
 * level-load events until Application_UnSuspended clears it.
 */
using UnityEngine;
using UnityEngine.Analytics;

public static class UnityCustomEventSender
{
    // Custom Events
    //---------------

    static UberDictionary<string, object> m_event = new UberDictionary<string, object>("m_event", "UnityCustomEventSender.cs");

    /// <summary>
    /// Set only when a send returns TooManyRequests; only MatchDragons_LoadLevel checks it.
    /// </summary>
    public static bool TooManyRequestsReached = false;

    public static void MatchDragons_LevelWon_FirstTime(string levelID)
    {
        m_event["level_id"] = levelID;
        SendCurrentEventData("LevelFirstWin");
    }

    public static void MatchDragons_Home_Unfog(string fogID)
    {
        m_event["fog_id"] = fogID;

        m_event["dragon_power_have"] = Monster.TotalDragonPower;
        SendCurrentEventData("Unfog_Home");
    }

    public static void MatchDragons_SpendGems(string spendOnID, int spendAmount)
    {
        // A zero or negative spend sends nothing and leaves the dictionary untouched.
        if (spendAmount <= 0)
        {
            return;
        }

        m_event["category"] = spendOnID;
        m_event["gems"] = spendAmount;
        SendCurrentEventData("Spend_Gems");
    }

    public static void MatchDragons_ItemBoughtForGems(string itemID)
    {
        m_event["item_bought"] = itemID; // item which was bought
        SendCurrentEventData("Premium_Item_Purchase");
    }

    public static void MatchDragons_Rating_PreDialog(string response)
    {
        m_event["response"] = response; //yes or no
        SendCurrentEventData("Rating_PreResponse");
    }

    public static void MatchDragons_RatingDialog(string response)
    {
        m_event["response"] = response; //rate or not now or no thanks
        SendCurrentEventData("Rating_Response");
    }

    public static void MatchDragons_UnirateError(string error)
    {
        m_event["error_type"] = error; //send what error
        SendCurrentEventData("Rating_Error");
    }

    public static void MatchDragons_LoadLevel(string levelID, bool success)
    {
        if (TooManyRequestsReached)
        {
            return; // don't spam their requests
        }

        m_event["level_id"] = levelID;
        m_event["result"] = success ? "success" : "error"; //was load succesful

        SendCurrentEventData("Level_Load");
    }

    public static void MatchDragons_GemPurchase(int purchaseNumberOfAllTime, int numGemsPurchasedThisTime)
    {
        m_event["purchase_number"] = purchaseNumberOfAllTime;
        m_event["gems_bought"] = numGemsPurchasedThisTime;

        SendCurrentEventData("Num_Purchases");
    }

    public static void Application_UnSuspended()
    {
        // Lets level-load events be sent again after the app resumes.
        TooManyRequestsReached = false;
    }

    static void SendCurrentEventData(string eventName)
    {
        // These checks only block the send; the dictionary is still cleared below either way.
        bool sendEvent = true;
        if (Track.Disabled)
        {
            sendEvent = false;
        }

        if (Application.isEditor)
        {
            sendEvent = false;
        }

        if (sendEvent)
        {
            // Any result other than TooManyRequests is ignored.
            var result = Analytics.CustomEvent(eventName, m_event);
            if (result == AnalyticsResult.TooManyRequests)
            {
                TooManyRequestsReached = true;
            }
        }

        // Cleared after every call, whether or not anything was sent, so fields never carry over
        // into the next event.
        m_event.Clear();
    }
}
