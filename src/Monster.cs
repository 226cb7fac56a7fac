using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A dragon on the board. A dragon hatched in a camp lives there (its home level); one that
/// belongs to a camp and is in another level has been summoned. Tapping a dragon sends it to
/// sleep in a dragon home.
/// </summary>
public class Monster : DrawnObject
{
    /// <summary>
    /// The dragons of the level that is loaded.
    /// </summary>
    public static List<Monster> Monsters = new List<Monster>();

    public string m_currentLevelID = string.Empty;
    public string m_homeLevelID = string.Empty;

    Component_MonsterHome m_home;

    public MonsterDefinition MonsterDef { get { return Definition as MonsterDefinition; } }
    public string            FirstName  { get { return Definition.Name; } }
    public bool              Summoned   { get { return m_homeLevelID != string.Empty && m_currentLevelID != m_homeLevelID; } }
    public bool              InHome     { get { return m_home != null; } }

    /// <summary>
    /// The dragon power of the dragons in the level.
    /// </summary>
    public static int TotalDragonPower {
        get {
            int power = 0;
            foreach( Monster monster in Monsters ) { power += monster.MonsterDef.DragonPower; }
            return power;
        }
    }

    protected override void Init( MatchObjectDefinition def, bool isIcon )
    {
        base.Init( def, isIcon );
        if( isIcon ) { return; }

        Monsters.Add( this );
        Level level = Game.Instance != null ? Game.Instance.CurrentLevel : null;
        if( level != null ) {
            m_currentLevelID = level.ID;
            m_homeLevelID = level.Data.IsAHomeArea ? level.ID : string.Empty;
        }
    }

    /// <summary>
    /// The level's dragons are all in: each owned dragon's entry is brought up to date, and the
    /// dragons that sleep in a home go back into it.
    /// </summary>
    public static void LevelLoadComplete()
    {
        foreach( Monster monster in Monsters.ToArray() ) { OwnedMonsterManager.UpdateMonsterData( monster ); }
        Component_MonsterHome.RestoreOccupantsOfAllHomes();
    }

    public static void Monster_SceneChangeCleanup()
    {
        Monsters.Clear();
    }

    public static Monster FindByGUID( ulong guid )
    {
        return Monsters.Find( monster => monster.GUID == guid );
    }

    /// <summary>
    /// Can be merged from the dragon book: alive, not dying, on healed land or in a home, and
    /// not at the top of its chain.
    /// </summary>
    public bool IsMergeableFromDragonBookUI()
    {
        return Verify() && !IsDying() && !Dead && NextInChain != null;
    }

    public override void TapAction()
    {
        Component_MonsterHome home = Component_MonsterHome.FindHome();
        if( home != null && !Dead ) { home.AddSleeper( this ); }
    }

    public void EnterHome( Component_MonsterHome home )
    {
        m_home = home;
        LeaveMetaCell();
        Deselect();
        gameObject.SetActive( false );
    }

    /// <summary>
    /// Out of its home, if it is in one, to the free cell nearest the home.
    /// </summary>
    public void TryEjectFromHome()
    {
        if( m_home != null ) { m_home.Eject( this ); }
    }

    public void LeaveHome( Vector3 homePosition )
    {
        m_home = null;
        gameObject.SetActive( true );
        SetRootPosition( homePosition );
        MetaCell cell = Singleton<Board>.Instance.GetFreeMetaCellNear( homePosition );
        if( cell != null ) { SwoopToMetaCell( cell, null ); }
    }

    /// <summary>
    /// A dragon going home (unsummoned) is still saved, with its home as its level.
    /// </summary>
    public override bool ShouldSave()
    {
        return base.ShouldSave() || ( IsDying() && m_deathReason == DeathReasonID.UnSummoned );
    }

    /// <summary>
    /// Merged or killed dragons are no longer owned; an unsummoned one stays owned and goes home.
    /// </summary>
    public override void DestroyDrawnObject( DeathReasonID reason = DeathReasonID.Destroyed )
    {
        if( reason != DeathReasonID.UnSummoned ) { OwnedMonsterManager.TryRemoveMonster( this ); }
        if( m_home != null ) { m_home.RemoveOccupant( GUID ); }
        Monsters.Remove( this );
        base.DestroyDrawnObject( reason );
    }

    public override SaveData_DrawnObject GetSaveDataObject()
    {
        SaveData_DrawnObject data = base.GetSaveDataObject();
        data.m_monsterData = new SaveData_Monster();
        data.m_monsterData.m_currentLevelID = m_currentLevelID;
        data.m_monsterData.m_homeLevelID = m_homeLevelID;
        return data;
    }

    protected override void LoadFromSaveData( SaveData_DrawnObject data )
    {
        base.LoadFromSaveData( data );
        // New save data (loot, a bought duplicate) holds no IDs: the ones Init set stay.
        if( data.m_monsterData != null && data.m_monsterData.m_currentLevelID != string.Empty ) {
            m_currentLevelID = data.m_monsterData.m_currentLevelID;
            m_homeLevelID = data.m_monsterData.m_homeLevelID;
        }
    }
}
