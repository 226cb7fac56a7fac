using System.Collections.Generic;
using UnityEngine;
using BrataRen.MergeDragons;

public class ScrollItem_DragonBookDragon : MonoBehaviour
{
    public Component_NGUI_DrawnObjectIcon m_drawnIcon_dragon;
    public UILabel m_dragonName;
    public UILabel m_dragonPowerNumber;
    public UILabel m_dragonLevelNumber;
    public GameObject m_dragonPowerContainer;
    public GameObject m_mergeButton;
    public UILabel m_mergeButtonLabel;
    public UILabel m_dragonStatus;

    DrawnObject m_dragonIconObj;
    bool m_everSetDragonScale = false;
    Monster m_dragon;

    MonsterDefinition m_def;

    void Start()
    {
        Init();
    }

    public void SetInfo(Monster dragon)
    {
        m_dragon = dragon;
        m_def = dragon.MonsterDef;
        m_dragonName.text = dragon.FirstName;
        m_dragonLevelNumber.text = dragon.Definition.VisibleLevel.ToString();
		// 0 means no merge is possible; otherwise this is 3 or 5, the largest merge available.
		int mergeNumber = GetMergeNumber0_3_5();
        if (mergeNumber > 0)
        {
            m_mergeButton.SetActive(true);
            m_dragonPowerContainer.SetActive(false);
            // This rewrites the label's own text, so {N} is replaced only on the first SetInfo;
            // later calls on the same item keep the first number.
            m_mergeButtonLabel.text = m_mergeButtonLabel.text.Replace("{N}", mergeNumber.ToString());
        }
        else
        {
            m_mergeButton.SetActive(false);
            m_dragonPowerContainer.SetActive(true);
            m_dragonPowerNumber.text = dragon.MonsterDef.DragonPower.ToString();
        }
        // Status text is only written for summoned dragons; otherwise it keeps its existing text.
        if(m_dragon.Summoned)
        {
            if(LevelDataManager.LevelData.ContainsKey(m_dragon.m_currentLevelID))
            {
                m_dragonStatus.text = "In " + LevelDataManager.LevelData[m_dragon.m_currentLevelID].NameOnMap;
            }
            else
            {
                m_dragonStatus.text = "???";
            }
        }
        
    }

    const float k_LEVEL_1_SCALE = 1.0f;
    const float k_LEVEL_2_SCALE = 1.2f;
    const float k_LEVEL_3_SCALE = 1.45f;
    const float k_LEVEL_4_SCALE = 1.65f;
    /// <summary>
    /// Called from Start and reads m_def, so SetInfo must run before this object's Start.
    /// </summary>
    void Init()
    {
        // Set image for dragon
        m_dragonIconObj = DrawnObject.CreateIcon_ForNGUI(m_def.Prefab, m_drawnIcon_dragon, false);
        // Hide shadow under dragon
        var shadows = m_dragonIconObj.transform.parent.parent.gameObject.GetComponentsInChildren<ShadowCompanion>(true);
        if (shadows.Length == 0)
            GuiManager.ErrorMessage("Found no shadows");
        for (int i = 0; i < shadows.Length; i++)
        {
            shadows[i].TurnOffShadow();
        }
    }

    /// <summary>
    /// Scaling waits until the icon exists, then runs only once.
    /// </summary>
    void Update()
    {
        if (!m_everSetDragonScale && m_dragonIconObj != null)
            SetDragonScaleBasedOnLevel();
    }

    void SetDragonScaleBasedOnLevel()
    {
        // Set before Verify, so a dragon that fails verification is never retried and stays
        // unscaled.
        m_everSetDragonScale = true;
        if (!m_dragon.Verify())
            return;
        Vector3 scale = m_dragonIconObj.transform.parent.parent.localScale;
        int level = m_dragon.Definition.VisibleLevel;
        // Levels 7 to 10 reuse the scales of 1 to 4, and other levels keep their size. The current
        // scale is multiplied, not replaced; for example, level 3 at scale 1.0 becomes 1.45, and z
        // is left unchanged.
        if (level == 1 || level == 7)
            m_dragonIconObj.transform.parent.parent.localScale = new Vector3(scale.x * k_LEVEL_1_SCALE, scale.y * k_LEVEL_1_SCALE, scale.z);
        else if (level == 2 || level == 8)
            m_dragonIconObj.transform.parent.parent.localScale = new Vector3(scale.x * k_LEVEL_2_SCALE, scale.y * k_LEVEL_2_SCALE, scale.z);
        else if (level == 3 || level == 9)
            m_dragonIconObj.transform.parent.parent.localScale = new Vector3(scale.x * k_LEVEL_3_SCALE, scale.y * k_LEVEL_3_SCALE, scale.z);
        else if (level == 4 || level == 10)
            m_dragonIconObj.transform.parent.parent.localScale = new Vector3(scale.x * k_LEVEL_4_SCALE, scale.y * k_LEVEL_4_SCALE, scale.z);
    }

    public void Event_Clicked()
    {
        if (!m_dragon.Verify())
            return;

        // hide dragon book UI and show dialog
        Singleton<InLevel_UIEventHandler>.Instance.Modal_DragonBook.gameObject.SetActive(false);

        string descriptionText = string.Empty;
        descriptionText += "[5959b5]" + I2.Loc.ScriptLocalization.Script.ObjectLevelLabel_WithNumber + "[-] (" + m_def.ChainName + ")\n"; // Level
        // At this point {0} can only come from the level label, because the power and camp lines
        // are appended afterwards.
        descriptionText = descriptionText.Replace("{0}", m_dragon.Definition.VisibleLevel.ToString());
        descriptionText += I2.Loc.ScriptLocalization.Script.DragonPower + ": [008040]" + m_def.AsMonsterDef.DragonPower + "[-]\n"; // Dragon Power
        descriptionText += I2.Loc.ScriptLocalization.Script.CampActionsLabel + ": [b02e36]" + m_def.AsMonsterDef.WorkCapacity + "[-]"; // Camp Actions

        GuiManager.ShowModal_1Button(
        m_dragon.FirstName,
        descriptionText,
        I2.Loc.ScriptLocalization.Script.Button_Okay,
        true,
        m_def.PrefabName,
        false,
        ClosedDragonInfoModal);
    }
    void ClosedDragonInfoModal()
    {
        Singleton<InLevel_UIEventHandler>.Instance.Modal_DragonBook.gameObject.SetActive(true);
    }

    public void Event_MergeButtonClicked()
    {
        GGAnalyticsHelper.SendUIEvent("InGame", "Merge");
        // Without a list for this definition there is nothing to merge, and the click is ignored.
        if (!DrawnObject.DrawnObjectLists.ContainsKey(m_def))
            return;

		int mergeNumberOptions = GetMergeNumber0_3_5();

        // If this function gets called with a mergeNumber less than 3, that means the GUI exposed a problem
        // with letting us merge this dragon. So we close the Dragon Book, causing the GUI to re-make its 
        // list, getting correct information
        if (mergeNumberOptions < 3)
        {
            Singleton<InLevel_UIEventHandler>.Instance.Modal_DragonBook.GetComponent<Menu_DragonBook>().CloseAndClear();
            return;
        }

        // With 3 or 4 mergeable dragons this is 3; with 5 or more it is 5.
        int mergeNumber = 3;
        if (mergeNumberOptions >= 5)
            mergeNumber = 5;

        // Modal was called from dragon book menu, so dragon book is currently being displayed
        // in a modal. Hide dragon book (will show again after confirm or canccel on merge modal)
        Singleton<InLevel_UIEventHandler>.Instance.Modal_DragonBook.gameObject.SetActive(false);

        // Open the confirmation dialog
        string title = I2.Loc.ScriptLocalization.Script.MergeN;
        title = title.Replace("{N}", mergeNumber.ToString());

        string body = I2.Loc.ScriptLocalization.Script.Dialog_ConfirmMerge_Body;
        body = body.Replace("{N}", mergeNumber.ToString());
        body = body.Replace("{PLURAL}", m_def.NamePlural);

        string button1 = I2.Loc.ScriptLocalization.Script.Button_Merge;
        GuiManager.ShowModal_2Button(
            title,
            body,
            button1,
            I2.Loc.ScriptLocalization.Script.Button_Cancel,
            MergeConfirmed,
            ClosedDragonInfoModal,
            null,
            true,
            true,
            m_def.PrefabName);
    }

	// This function checks the condition if a 5-Merge is necessary
	// Additionally it keeps in mind that no merge is possible if
	// less than 3 dragons are there
	int GetMergeNumber0_3_5()
	{
	    if (m_def == null || !DrawnObject.DrawnObjectLists.ContainsKey(m_def))
	    	return 0;
	    
	    // Fewer than 3 entries cannot make any merge, so counting is skipped.
	    if (DrawnObject.DrawnObjectLists[m_def].Count < 3)
	    	return 0;
	    
	    List<DrawnObject> dragonList = DrawnObject.DrawnObjectLists[m_def];
	    int validDragonCount = 0;
	    // Every entry in the list is cast to Monster; a non-Monster entry would throw here.
	    foreach (Monster d in dragonList)
	    {
	    	if (d.IsMergeableFromDragonBookUI())
	    	{
	    		validDragonCount += 1;
	    	}
	    }

	    if (validDragonCount >= 5)
	    {
	    	return 5;
	    }
	    else if (validDragonCount >= 3)
	    {
	    	return 3;
	    }
	    else
	    {
	    	return 0;
	    }
	}

    void MergeConfirmed()
    {
        // Modal was called from dragon book menu, so dragon book is currently being displayed
        // in a modal. Reshow dragon book after confirming.
        Singleton<InLevel_UIEventHandler>.Instance.Modal_DragonBook.gameObject.SetActive(true);
        // The book is made active before CloseAndClear runs on it.
        Singleton<InLevel_UIEventHandler>.Instance.Modal_DragonBook.GetComponent<Menu_DragonBook>().CloseAndClear();

        // Dragon triggering merge
        List<DrawnObject> matchingDragons = new List<DrawnObject>();
        // The initiator is counted first, so the loop adds mergeNumber minus 1 partners; for a
        // merge of 5, that is 4 partners.
        matchingDragons.Add(m_dragon);

        // Recomputed because the dragons may have changed while the confirm dialog was open.
        int mergeNumber = GetMergeNumber0_3_5();

        foreach (Monster matchingDragonCandidate in DrawnObject.DrawnObjectLists[m_def])
        {
            if (matchingDragonCandidate == m_dragon) // Don't pick the one that is initiating the match
                continue;
            if (matchingDragonCandidate.IsMergeableFromDragonBookUI())
            {
                matchingDragons.Add(matchingDragonCandidate);

                // Make sure to set match partners BEFORE "TryEjectFromHome", because the partners specifically
                // are checked for in "Monster.TryGatherCurrency()". The OnMouseUpShared() of Monster also looks
                // at these partners if they're not null
                if (m_dragon.MatchPartners == null)
                    m_dragon.MatchPartners = new List<DrawnObject>();
                // MatchPartners holds only the other dragons, never the initiator.
                m_dragon.MatchPartners.Add(matchingDragonCandidate);
            }

            if (matchingDragons.Count == mergeNumber)
                break;
        }

        // Returns before any ejection, so a wrong-sized group leaves every dragon where it is, with
        // no partners kept.
        if(matchingDragons.Count != 3 && matchingDragons.Count != 5) {
            GuiManager.ErrorMessage("List of dragons to match is not the right size to create a match of 3 or 5: " + matchingDragons.Count.ToString());
            m_dragon.MatchPartners = null;
            return;
        }

        // Every dragon, including the initiator, is ejected before TryActivateMatch.
        for(int i = 0; i < matchingDragons.Count; i++)
        {
            matchingDragons[i].AsMonster.TryEjectFromHome();
        }

        // And start the merge!
        m_dragon.TryActivateMatch();
    }
}
