/*
 * Plays the base camp through GameTests and the frame loop to check the dragon book menu, the
 * merges it offers, sending a summoned dragon home, and how the owned-dragon save is reloaded. The
 * helpers enter a level by clicking its map marker and the info panel's play button. They reach
 * the UI by sending Unity messages to objects found by name, and then run frames so the handlers
 * take effect. Board contents are checked by counting live objects per definition. Each test
 * begins from BoardObjectTests.NewStart, whose camp holds five level 1 Crimson dragons, as the
 * counts show.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The dragon book and the dragons owned by the camp.</summary>
public class DragonBookTests
{
    const string k_camp = "Level_Home";

    static void Enter(string levelID)
    {
        if (levelID == SaveData_Monster.k_baseCampLevelID) GameTests.OpenCamp();
        GameTests.Find(levelID).SendMessage("OnClick");
        GameTests.Find("LevelInfoPanel").SendMessage("PlayLevelButtonClicked");
        GameTests.RunUntil(() => Game.InLevelOrHome && Game.Instance.CurrentLevel.ID == levelID && Game.Instance.CurrentLevel.State == LevelStateID.Playing);
        PlayerLoop.RunFrame();
    }

    static void LeaveToMap()
    {
        GameTests.Find("InLevel_UIEventHandler").SendMessage("Event_WorldMapButtonClicked");
        GameTests.RunUntil(() => Game.GameState == GameStateID.WorldMap);
    }

    static void Tap(string objectName, string handler)
    {
        GameTests.Find(objectName).SendMessage(handler);
        PlayerLoop.RunFrames(2);
    }

    static int Count(string prefabName)
    {
        MatchObjectDefinition def = MatchObjectDefinition.Definitions[prefabName];
        // Dying objects are left out, so dragons that are being merged or destroyed are not
        // counted; a definition with no list yet counts as 0 instead of failing the dictionary
        // lookup.
        return DrawnObject.DrawnObjectLists.ContainsKey(def) ? DrawnObject.DrawnObjectLists[def].Count(d => !d.IsDying()) : 0;
    }

    static Menu_DragonBook Book
    {
        get { return Singleton<InLevel_UIEventHandler>.Instance.Modal_DragonBook; }
    }

    [Fact]
    public void TheBookListsTheCampsDragons_OpensADragonsInfo_AndMergesFiveAfterTheConfirm()
    {
        BoardObjectTests.NewStart();
        Enter(k_camp);
        Assert.False(Book.gameObject.activeSelf);
        // The scroll position is moved away from zero before the book opens, so the test can see
        // that opening resets it, which is checked six frames later.
        Book.GetComponent<UIScrollView>().dragAmount = new Vector2(0f, 1f);

        Tap("Obj_DragonBookButton", "Open");
        ScrollItem_DragonBookDragon[] rows = Book.GetComponentsInChildren<ScrollItem_DragonBookDragon>();
        // There is one row per dragon, so the five Crimson dragons fill the book, and the first
        // row offers a merge because five are alike.
        Assert.Equal(5, rows.Length);
        Assert.Equal("Crimson Dragon", rows[0].m_dragonName.text);
        Assert.Equal("1", rows[0].m_dragonLevelNumber.text);
        Assert.True(rows[0].m_mergeButton.activeSelf);
        Assert.False(rows[0].GetComponentInChildren<ShadowCompanion>(true).gameObject.activeSelf);
        PlayerLoop.RunFrames(6);
        Assert.Equal(Vector2.zero, Book.GetComponent<UIScrollView>().dragAmount);

        Tap("ScrollItem_Dragon_Crimson_1_Root", "Event_Clicked");
        Assert.False(Book.gameObject.activeSelf);
        Assert.Equal("Crimson Dragon", GameTests.Find("Modal_1Button").GetComponent<GuiModal>().Label_Header.text);
        Assert.StartsWith("[5959b5]Level 1[-] (Crimson Dragon)\nDragon Power: [008040]4[-]", GameTests.Find("Modal_1Button").GetComponent<GuiModal>().Label_Body.text);
        Tap("Modal_1Button", "Event_Button1");
        Assert.True(Book.gameObject.activeSelf);

        // A merge asks first: the dialog names five dragons, and nothing changes until Button1 is
        // tapped; then the five level 1 dragons become two level 2 dragons and the book closes.
        Tap("ScrollItem_Dragon_Crimson_1_Root", "Event_MergeButtonClicked");
        Assert.Equal("Merge 5 Crimson Dragons?", GameTests.Find("Modal_2Button").GetComponent<GuiModal>().Label_Body.text);
        Assert.Equal(5, Count("Dragon_Crimson_1_Root"));
        Assert.Equal("1", Singleton<InLevel_UIEventHandler>.Instance.Label_DragonBook_PipCount.text);
        Tap("Modal_2Button", "Event_Button1");
        Assert.Equal(0, Count("Dragon_Crimson_1_Root"));
        Assert.Equal(2, Count("Dragon_Crimson_2_Root"));
        Assert.False(Book.gameObject.activeSelf);
        Assert.False(Singleton<InLevel_UIEventHandler>.Instance.DragonBook_Pip.activeSelf || Singleton<InLevel_UIEventHandler>.Instance.Label_DragonBook_PipCount.gameObject.activeInHierarchy);

        Tap("Obj_DragonBookButton", "Open");
        rows = Book.GetComponentsInChildren<ScrollItem_DragonBookDragon>();
        // Both level 2 rows show power 12, against the 4 that a level 1 dragon's info text
        // reports.
        Assert.Equal(new[] { "12", "12" }, rows.Select(r => r.m_dragonPowerNumber.text));

        // Three Grass eggs hatched by a tap: the pip offers their merge; their rows hide their shadows too.
        Tap("Modal_DragonBook", "CloseAndClear");
        foreach (int x in new[] { 0, 1, 3 })
            BoardPlayTests.Drag(x, 0, x, 0);
        Assert.True(Singleton<InLevel_UIEventHandler>.Instance.DragonBook_Pip.activeSelf);
        Tap("Obj_DragonBookButton", "Open");
        Assert.All(Book.GetComponentsInChildren<ScrollItem_DragonBookDragon>(), r => Assert.False(r.GetComponentInChildren<ShadowCompanion>(true).gameObject.activeSelf));
        Assert.Empty(PlayerLoop.Exceptions);
    }

    [Fact]
    public void WithFourAlike_TheBookMergesThree()
    {
        BoardObjectTests.NewStart();
        Enter(k_camp);
        // Destroying one of the five leaves four, from which the book merges three, leaving one
        // level 1 dragon beside one new level 2 dragon.
        DrawnObject.DrawnObjectLists[MatchObjectDefinition.Definitions["Dragon_Crimson_1_Root"]][4].DestroyDrawnObject();
        Tap("Obj_DragonBookButton", "Open");
        Tap("ScrollItem_Dragon_Crimson_1_Root", "Event_MergeButtonClicked");
        Assert.Equal("Merge 3", GameTests.Find("Modal_2Button").GetComponent<GuiModal>().Label_Header.text);
        Tap("Modal_2Button", "Event_Button1");
        Assert.Equal(1, Count("Dragon_Crimson_1_Root"));
        Assert.Equal(1, Count("Dragon_Crimson_2_Root"));
    }

    [Fact]
    public void UnSummon_SendsASummonedDragonHome_AndTheSaveKeepsItThere()
    {
        BoardObjectTests.NewStart();
        Enter(k_camp);
        LeaveToMap();
        // Nothing summons yet: the owned dragons' save holds one of the camp's dragons in the level.
        OwnedMonsterManager.OwnedMonsters.Values.First().m_monsterData.m_currentLevelID = "Level_Grasslands_1";
        Enter("Level_Grasslands_1");
        Monster dragon = Monster.Monsters.Single();
        // The GUID is kept because the dragon object is destroyed below; after the restart it
        // finds the same record in the owned dragons.
        ulong guid = dragon.GUID;
        Assert.True(dragon.Summoned);

        // Selecting the dragon brings up the info bar's action button, and its handler sends the
        // dragon home; the object goes away over later frames, so the test waits up to 400 frames
        // for Unity's null check to report it gone.
        dragon.SendMessage("OnMouseUpAsButton");
        PlayerLoop.RunFrames(2);
        Assert.True(Singleton<InLevel_UIEventHandler>.Instance.ObjectInfoBar.m_actionButton.activeSelf);
        Tap("InLevel_UIEventHandler", "ObjectInfoActionButtonClicked");
        Assert.NotNull(dragon);
        GameTests.RunUntil(() => dragon == null, 400);

        LeaveToMap();
        // A quit and a fresh start reload the owned dragons from the save, which must now place
        // this dragon in the camp, and the camp again shows all five.
        GameTests.Quit();
        GameTests.Start();
        Assert.Equal(k_camp, OwnedMonsterManager.OwnedMonsters[guid].m_monsterData.m_currentLevelID);
        Enter(k_camp);
        Assert.Equal(5, Count("Dragon_Crimson_1_Root"));
    }

    [Fact]
    public void ABrokenEntryInTheOwnedDragonsSave_IsReplacedByAFallbackDragonInTheBaseCamp()
    {
        BoardObjectTests.NewStart();
        Enter(k_camp);
        LeaveToMap();
        // The prefab name is blanked in memory before the quit; after the next start the count
        // stays five, and every entry has a prefab, is at home, and has the camp as its home
        // level.
        OwnedMonsterManager.OwnedMonsters.Values.First().m_prefabName = string.Empty;
        GameTests.Quit();

        GameTests.Start();
        Assert.Equal(5, OwnedMonsterManager.OwnedMonsters.Count);
        Assert.All(OwnedMonsterManager.OwnedMonsters.Values, d => Assert.True(d.m_prefabName != string.Empty && d.m_monsterData.IsAtHome && d.m_monsterData.m_homeLevelID == k_camp));
    }
}
