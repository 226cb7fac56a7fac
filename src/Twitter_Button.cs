/*
 * Hides its button container on start. A press sends an analytics event and shows a one-button
 * dialog whose confirmation opens a Twitter search for the game's hashtag.
 */
using UnityEngine;
using I2.Loc;
using BrataRen.MergeDragons;

public class Twitter_Button : Singleton<Twitter_Button>
{
    public GameObject ButtonContainerObj;

    private const string k_HASHTAG = "#mergedragons";
    private const string k_TWITTER = "Twitter";

    void Start()
    {
        ButtonContainerObj.SetActive(false);
    }

    public void Event_Pressed()
    {
     
        GGAnalyticsHelper.SendUIEvent("HUD", k_TWITTER );

        GuiManager.ShowModal_1Button(k_TWITTER, ScriptLocalization.Script.Twitter_Dialog_Body, ScriptLocalization.Script.Twitter_Dialog_Button, true, Twitter_Confirmed);
    }

    void Twitter_Confirmed()
    {
        Application.OpenURL("https://twitter.com/search?src=typd&q=%23mergedragons");
    }

}
