using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// An object of the game drawn from its prefab: either on the board, standing in a meta cell,
/// or as an icon in the UI. Board objects are listed by definition and by shop category, are tapped
/// (OnMouseUpAsButton, as Unity sends a tap on an object), die, merge and are saved; icons are
/// pictures only.
/// </summary>
public class DrawnObject : MonoBehaviour
{
    const float k_zPerUnitY          = 0.01f;
    const float k_iconFillFactor     = 1.25f;
    const int   k_iconSortingShift   = 100;
    const string k_matchParticles    = "ParticleRoot_Match";
    const string k_purpleStar        = "Star_Purple_Root";

    /// <summary>
    /// The board objects of each definition.
    /// </summary>
    public static UberDictionary<MatchObjectDefinition, List<DrawnObject>> DrawnObjectLists = new UberDictionary<MatchObjectDefinition, List<DrawnObject>>( "DrawnObjectLists", "DrawnObject.cs" );

    /// <summary>
    /// The board objects of each shop category; shop prices rise with them.
    /// </summary>
    public static UberDictionary<CategoryID, List<DrawnObject>> CategoryObjects = new UberDictionary<CategoryID, List<DrawnObject>>( "CategoryObjects", "DrawnObject.cs" );

    static ulong s_lastGUID;

    public MatchObjectDefinition Definition;
    public ulong                 GUID;
    public bool                  IsIcon;
    public bool                  LoadedFromSave;
    public bool                  MakeImmuneToDeathOnCreation;

    public MetaCell        m_metaCell;
    public SpawnDefinition m_spawnComponent;
    public int             m_spawnChargesLeft;

    /// <summary>
    /// The objects that merge with this one when TryActivateMatch runs.
    /// </summary>
    public List<DrawnObject> MatchPartners;

    public LootBundle CustomLootBundle = new LootBundle();

    public Component_ObjectContainer ObjContainer { get; set; }

    protected DeathReasonID m_deathReason;

    Vector3 m_restingScale = Vector3.one;
    float   m_zOffset;
    bool    m_dying;
    Timer   m_deathTimer;
    bool    m_removed;
    UILabel m_label;

    public GameObject Root                    { get { return gameObject; } }
    public GameObject LocalPositionAnimTarget { get { return gameObject; } }
    public Vector3    DrawnObjectPosition     { get { return transform.position; } }
    public Vector3    DrawnCenter             { get { return transform.position; } }
    public Vector2    Position2D              { get { return transform.position; } }
    public string     GUID_String             { get { return GUID.ToString(); } }
    public bool       IsABeing                { get { return Definition is BeingDefinition; } }
    public Monster    AsMonster               { get { return this as Monster; } }
    public Enemy      AsEnemy                 { get { return this as Enemy; } }

    /// <summary>
    /// Standing on land that is not healed, so it does nothing when tapped, unless it is immune.
    /// </summary>
    public bool Dead {
        get { return m_metaCell != null && !m_metaCell.Anchor.Healed && !MakeImmuneToDeathOnCreation && !Definition.ImmuneToDeathComponent; }
    }

    public CategoryID Category {
        get { return Definition.Category == string.Empty ? CategoryID.None : Globals.GetEnumValue<CategoryID>( Definition.Category ); }
    }

    /// <summary>
    /// The next object up this one's merge chain, or null at the top or outside any chain.
    /// </summary>
    public MatchObjectDefinition NextInChain {
        get {
            string next = Definition.NextInChainPrefab;
            return next != string.Empty && MatchObjectDefinition.Definitions.ContainsKey( next ) ? MatchObjectDefinition.Definitions[next] : null;
        }
    }

    //////////////////////////////////////////////////
    // Creation:

    public static DrawnObject Create( string prefabName )
    {
        return Create( PrefabDB.GetPrefab( prefabName ), null, 0f );
    }

    /// <summary>
    /// A new board object, put in the given meta cell, or left where the prefab puts it when the
    /// cell is null.
    /// zOffset is added to the depth that its height on the board gives it.
    /// </summary>
    public static DrawnObject Create( GameObject prefab, MetaCell cell, float zOffset )
    {
        DrawnObject drawn = Instantiate_DrawnObject( prefab, false );
        if( drawn == null ) { return null; }

        drawn.m_zOffset = zOffset;
        if( cell != null ) { drawn.PlaceInMetaCell( cell ); }
        else               { drawn.UpdateZ( true ); }

        GoalManager.ObjectCreated( drawn );
        Menu_ItemsDiscovered.ObjectMade( drawn.Definition );
        return drawn;
    }

    /// <summary>
    /// A new board object that flies from startingPos, at itemScale of its size, to the free cell
    /// nearest that point and lands there at full size, with particlePrefab (if any) where it
    /// lands. Null, and nothing made, when no cell is free. playSfx, alignToTerrain and
    /// ignoreMapBounds are about sound and terrain art, which the board does not have.
    /// </summary>
    public static DrawnObject CreateInFreeCell( GameObject prefab, GameObject particlePrefab = null, bool playSfx = true, bool alignToTerrain = true, bool ignoreMapBounds = false, Vector3 startingPos = default( Vector3 ), float itemScale = 1f )
    {
        MetaCell cell = Singleton<Board>.Instance.GetFreeMetaCellNear( startingPos );
        if( cell == null ) { return null; }

        DrawnObject drawn = Create( prefab, null, 0f );
        if( drawn == null ) { return null; }

        drawn.SetRootPosition( startingPos );
        drawn.transform.localScale = drawn.m_restingScale * itemScale;
        drawn.SwoopToMetaCell( cell, particlePrefab );
        return drawn;
    }

    /// <summary>
    /// A new board object at a point, flying to the free cell nearest it; it stays at the point
    /// when no cell is free.
    /// </summary>
    public static DrawnObject CreateAtPointAndSwoopToFreeCell( string prefabName, Vector3 point )
    {
        DrawnObject drawn = Create( PrefabDB.GetPrefab( prefabName ), null, 0f );
        if( drawn == null ) { return null; }

        drawn.SetRootPosition( point );
        MetaCell cell = Singleton<Board>.Instance.GetFreeMetaCellNear( point );
        if( cell != null ) { drawn.SwoopToMetaCell( cell, null ); }
        return drawn;
    }

    /// <summary>
    /// A picture of the prefab inside a UI icon, replacing the one it showed, at the icon's
    /// m_scale. fillScale draws it larger to fill the icon; scaleBackPixels undoes the scale of
    /// the icon's parents, so its size on screen is the same wherever the icon sits;
    /// renderQueueModifier sorts its renderers in front of or behind the UI.
    /// </summary>
    public static DrawnObject CreateIcon_ForNGUI( GameObject prefab, Component_NGUI_DrawnObjectIcon parentIcon, bool fillScale, bool scaleBackPixels = false, RenderQueueModifierID renderQueueModifier = RenderQueueModifierID.NONE )
    {
        if( parentIcon.DrawnObj != null ) { parentIcon.DrawnObj.DestroyDrawnObject_UI_Icon(); }

        DrawnObject icon = Instantiate_DrawnObject( prefab, true );
        if( icon == null ) { return null; }

        icon.transform.SetParent( parentIcon.transform, false );
        icon.transform.localPosition = Vector3.zero;
        Vector3 scale = Vector3.one * ( parentIcon.m_scale * ( fillScale ? k_iconFillFactor : 1f ) );
        Vector3 parentScale = parentIcon.transform.lossyScale;
        if( scaleBackPixels && parentScale.x != 0f && parentScale.y != 0f && parentScale.z != 0f ) {
            scale = new Vector3( scale.x / parentScale.x, scale.y / parentScale.y, scale.z / parentScale.z );
        }
        icon.transform.localScale = Vector3.Scale( icon.m_restingScale, scale );

        if( renderQueueModifier != RenderQueueModifierID.NONE ) {
            int shift = renderQueueModifier == RenderQueueModifierID.FRONT ? k_iconSortingShift : -k_iconSortingShift;
            foreach( Renderer renderer in icon.GetComponentsInChildren<Renderer>( true ) ) { renderer.sortingOrder += shift; }
        }

        parentIcon.DrawnObj = icon;
        return icon;
    }

    /// <summary>
    /// Save data for a new object of the definition, for objects that are kept before they are
    /// made, such as loot and dragons at home.
    /// </summary>
    public static SaveData_DrawnObject Create_SaveData( MatchObjectDefinition def )
    {
        SaveData_DrawnObject data = new SaveData_DrawnObject();
        data.m_guid = NewGUID();
        data.m_prefabName = def.PrefabName;
        data.m_spawnChargesLeft = def.SpawnDefinition != null ? def.SpawnDefinition.Charges : 0;
        if( def.IsAMonsterDef ) { data.m_monsterData = new SaveData_Monster(); }
        return data;
    }

    /// <summary>
    /// Remakes a saved object in its saved cell, or in the free cell nearest its saved position
    /// when that cell is gone or taken, or at that position when the board is full.
    /// </summary>
    public static DrawnObject CreateFromSaveData( SaveData_DrawnObject data )
    {
        MatchObjectDefinition def = data.Definition;
        if( def == null ) {
            GuiManager.ErrorMessage( "Saved object has no definition: " + data.m_prefabName );
            return null;
        }

        DrawnObject drawn = Instantiate_DrawnObject( def.Prefab, false );
        drawn.LoadFromSaveData( data );

        Vector3 savedPosition = new Vector3( data.m_posX, data.m_posY, 0f );
        Cell cell = Singleton<Board>.Instance.GetCell( data.m_cellX, data.m_cellY );
        MetaCell metaCell = cell != null && cell.Meta.IsFree ? cell.Meta : Singleton<Board>.Instance.GetFreeMetaCellNear( savedPosition );
        if( metaCell != null ) { drawn.PlaceInMetaCell( metaCell ); }
        else                   { drawn.SetRootPosition( savedPosition ); }
        return drawn;
    }

    public static void CreateMatchParticlesFor( DrawnObject drawn )
    {
        Globals.CreateFromPrefabAt( k_matchParticles, drawn.DrawnCenter );
    }

    /// <summary>
    /// The board objects of the scene left behind are gone, so the lists start again empty.
    /// </summary>
    public static void SceneChangeCleanup()
    {
        DrawnObjectLists.Clear();
        CategoryObjects.Clear();
        InputManager.SelectedObject = null;
    }

    static ulong NewGUID()
    {
        ulong guid = (ulong)DateTime.UtcNow.Ticks;
        s_lastGUID = guid > s_lastGUID ? guid : s_lastGUID + 1;
        return s_lastGUID;
    }

    static DrawnObject Instantiate_DrawnObject( GameObject prefab, bool isIcon )
    {
        if( prefab == null ) {
            GuiManager.ErrorMessage( "Trying to draw an object from a null prefab." );
            return null;
        }
        MatchObjectDefinition def = MatchObjectDefinition.Definitions.ContainsKey( prefab.name ) ? MatchObjectDefinition.Definitions[prefab.name] : null;
        // Icons may be plain pictures; an object on the board must be a defined object.
        if( def == null && !isIcon ) {
            GuiManager.ErrorMessage( "Trying to put an object on the board that has no definition: " + prefab.name );
            return null;
        }

        GameObject root = (GameObject)Instantiate( prefab );
        root.name = prefab.name;
        DrawnObject drawn = root.GetComponent<DrawnObject>();
        if( drawn == null ) {
            Type type = def is MonsterDefinition ? typeof( Monster ) : def is EnemyDefinition ? typeof( Enemy ) : typeof( DrawnObject );
            drawn = (DrawnObject)root.AddComponent( type );
        }
        drawn.Init( def, isIcon );
        return drawn;
    }

    protected virtual void Init( MatchObjectDefinition def, bool isIcon )
    {
        Definition = def;
        IsIcon = isIcon;
        GUID = NewGUID();
        m_restingScale = transform.localScale;
        // A prefab's bundle would be shared by every copy of it.
        CustomLootBundle = new LootBundle();
        if( def != null && def.SpawnDefinition != null ) {
            m_spawnComponent = def.SpawnDefinition;
            m_spawnChargesLeft = def.SpawnDefinition.Charges;
        }
        if( isIcon ) { return; }

        if( !DrawnObjectLists.ContainsKey( def ) ) { DrawnObjectLists.Add( def, new List<DrawnObject>() ); }
        DrawnObjectLists[def].Add( this );
        if( Category != CategoryID.None ) {
            if( !CategoryObjects.ContainsKey( Category ) ) { CategoryObjects.Add( Category, new List<DrawnObject>() ); }
            CategoryObjects[Category].Add( this );
        }
    }

    //////////////////////////////////////////////////
    // Place and look:

    public void SetRootPosition( Vector3 position )
    {
        transform.position = position;
        UpdateZ( true );
    }

    /// <summary>
    /// Sets the depth from the height on the board, so lower objects draw in front. An object in
    /// flight keeps the depth its flight gives it unless force.
    /// </summary>
    public void UpdateZ( bool force )
    {
        if( !force && MasterObjectMover.Instance.IsMoving( this ) ) { return; }
        Vector3 position = transform.position;
        transform.position = new Vector3( position.x, position.y, position.y * k_zPerUnitY + m_zOffset );
    }

    public void PlaceInMetaCell( MetaCell cell )
    {
        TakeMetaCell( cell );
        SetRootPosition( cell.Position );
    }

    /// <summary>
    /// Takes the cell at once and flies there; particlePrefab, if any, appears where it lands.
    /// </summary>
    public void SwoopToMetaCell( MetaCell cell, GameObject particlePrefab )
    {
        TakeMetaCell( cell );
        MasterObjectMover.Instance.Move( this, cell.Position, delegate {
            RestoreLocalScale();
            UpdateZ( true );
            if( particlePrefab != null ) { Globals.CreateFromPrefabAt( particlePrefab.name, cell.Position ); }
        } );
    }

    void TakeMetaCell( MetaCell cell )
    {
        LeaveMetaCell();
        m_metaCell = cell;
        cell.Occupant = this;
        Debug.Log( name + " in cell " + cell.Anchor.X + "," + cell.Anchor.Y );
    }

    protected void LeaveMetaCell()
    {
        if( m_metaCell != null && m_metaCell.Occupant == this ) { m_metaCell.Occupant = null; }
        m_metaCell = null;
    }

    public void ScaleRestingScale( float factor )
    {
        m_restingScale = m_restingScale * factor;
    }

    public void RestoreLocalScale()
    {
        transform.localScale = m_restingScale;
    }

    public Vector3 RestingScale { get { return m_restingScale; } }

    /// <summary>
    /// A line of text shown on the object; empty text hides it.
    /// </summary>
    public void SetLabel( string text )
    {
        if( m_label == null ) {
            GameObject labelObj = new GameObject( "Label" );
            labelObj.transform.SetParent( transform, false );
            m_label = labelObj.AddComponent<UILabel>();
        }
        m_label.text = text;
        m_label.gameObject.SetActive( text != string.Empty );
    }

    public void Deselect()
    {
        if( InputManager.SelectedObject == this ) { InputManager.SelectedObject = null; }
    }

    /// <summary>
    /// Still a live object: not destroyed, and defined unless it is an icon.
    /// </summary>
    public bool Verify()
    {
        return this != null && !m_removed && ( IsIcon || Definition != null );
    }

    //////////////////////////////////////////////////
    // Tapping:

    void OnMouseUpAsButton()
    {
        if( IsIcon || Definition == null || m_dying ) { return; }
        InputManager.ObjectTapped( this );
    }

    void OnMouseDown()
    {
        if( IsIcon || Definition == null || m_dying ) { return; }
        InputManager.ObjectPressed( this );
    }

    void OnMouseUp()
    {
        InputManager.ObjectReleased( this );
    }

    /// <summary>
    /// What a tap does: a dead object does nothing; an orb pops; a bag spills its loot and goes;
    /// a build site builds; a dragon home lets its rested dragons out; an egg hatches its dragon
    /// in its cell; coins, stone and gems, and in an event level the event's currency objects, are
    /// collected; a spawner gives out one object from its loot table; a glass case opens its offer
    /// while the offer lasts; the quest ship, while it shows, opens its quest. A neighbor healer
    /// hurries its healing.
    /// </summary>
    public virtual void TapAction()
    {
        if( Dead ) { return; }

        Component_NeighborHealer healer = GetComponent<Component_NeighborHealer>();
        if( healer != null ) { healer.Tapped(); }

        LootOrb orb = GetComponent<LootOrb>();
        Component_Constructible site = GetComponent<Component_Constructible>();
        Component_MonsterHome home = GetComponent<Component_MonsterHome>();
        Component_DailyQuest_Ship ship = GetComponent<Component_DailyQuest_Ship>();
        if( orb != null ) {
            orb.Open();
        } else if( CustomLootBundle.Count > 0 ) {
            CustomLootBundle.Release( DrawnCenter );
            TrySetToSetToDying( DeathReasonID.PurposeFulfilled );
        } else if( site != null ) {
            site.Build();
        } else if( home != null ) {
            home.EjectRested();
        } else if( Definition.HatchesPrefab != string.Empty ) {
            DestroyAndReplaceWith( MatchObjectDefinition.Definitions[Definition.HatchesPrefab] );
        } else if( Definition.CurrencyAmount > 0 || IsEventCurrency ) {
            Collect();
        } else if( m_spawnComponent != null ) {
            Spawn();
        } else if( GetComponent<ProgressionDupe>() != null && ObjContainer != null && ObjContainer.m_object != null ) {
            BrataRen.Framework.Services.Timing.TimerData offer = DupeOfferTimer;
            if( offer != null && offer.Status != BrataRen.Framework.Services.Timing.EnumTimerStatus.EXPIRED ) {
                Singleton<InLevel_UIEventHandler>.Instance.ShowProgressionDupeOffer( this, ObjContainer.m_object );
            }
        } else if( ship != null && ship.shipCollider.enabled ) {
            Game.Instance.DailyQuestManager.OnTap();
        }
    }

    /// <summary>
    /// The timer of a glass case's offer; null when it has none.
    /// </summary>
    BrataRen.Framework.Services.Timing.TimerData DupeOfferTimer {
        get { return BrataRen.MergeDragons.GGServices.GetTimerManager().GetTimer( Singleton<BrataRen.MergeDragons.GGProgressionDupeController>.Instance.GetTimerId( this ) ); }
    }

    /// <summary>
    /// The live event's currency object, in the event's level.
    /// </summary>
    bool IsEventCurrency {
        get {
            BrataRen.MergeDragons.GGEventManager events = Singleton<BrataRen.MergeDragons.GGEventManager>.Instance;
            return Game.InAnEventArea && events.DoesCurrentAndActiveEventExist() && events.GetCurrentEvent().GetResourceId() == Definition.PrefabName;
        }
    }

    /// <summary>
    /// Credits what the object is worth, up to the currency's cap, and the object goes; at the
    /// cap it stays. An event currency object counts for the live event instead, at least one.
    /// </summary>
    void Collect()
    {
        string shown;
        if( IsEventCurrency ) {
            int points = Mathf.Max( 1, Definition.CurrencyAmount );
            Singleton<BrataRen.MergeDragons.GGEventManager>.Instance.RecieveEventCurrency( points );
            shown = "+" + points;
        } else {
            int room = Currencies.CurrencyCaps[Definition.Currency] - Currencies.GetCurrencyAmount( Definition.Currency );
            if( room <= 0 ) { return; }
            int amount = Mathf.Min( Definition.CurrencyAmount, room );
            Currencies.Credit( Definition.Currency, amount );
            if( Definition.Currency == CurrencyID.Coins )      { LevelUtils.Stats.coinsEarned += amount; }
            else if( Definition.Currency == CurrencyID.Stone ) { LevelUtils.Stats.stonesEarned += amount; }
            else                                               { LevelUtils.Stats.gemsEarned += amount; }
            shown = "+" + amount + " " + Definition.Currency;
        }
        FloatingText.CreateInfoText( shown, InfoTextColorID.Green, this );
        TrySetToSetToDying( DeathReasonID.PurposeFulfilled );
    }

    /// <summary>
    /// Gives out one object from the loot table into the nearest free cell and uses a charge; the
    /// last charge used, the spawner is spent and goes. Nothing happens when no cell is free.
    /// </summary>
    void Spawn()
    {
        if( Singleton<Board>.Instance.GetFreeMetaCellNear( DrawnCenter ) == null ) { return; }
        string prefabName = PickLoot( m_spawnComponent.Loot );
        if( prefabName == null ) { return; }

        CreateAtPointAndSwoopToFreeCell( prefabName, DrawnCenter );
        if( m_spawnComponent.HasInfiniteSpawns ) { return; }

        m_spawnChargesLeft--;
        Component_Nest nest = GetComponent<Component_Nest>();
        if( nest != null ) { nest.Tapped( m_spawnChargesLeft ); }
        if( m_spawnChargesLeft <= 0 ) {
            m_spawnComponent = null;
            TrySetToSetToDying( DeathReasonID.PurposeFulfilled );
        }
    }

    /// <summary>
    /// A prefab picked by weight: with weights 1 and 3 the second comes three times in four.
    /// </summary>
    static string PickLoot( LootTable table )
    {
        int totalWeight = 0;
        foreach( LootTable.Entry entry in table.Entries ) { totalWeight += entry.Weight; }
        if( totalWeight <= 0 ) { return null; }

        int roll = UnityEngine.Random.Range( 0, totalWeight );
        foreach( LootTable.Entry entry in table.Entries ) {
            if( roll < entry.Weight ) { return entry.PrefabName; }
            roll -= entry.Weight;
        }
        return null;
    }

    //////////////////////////////////////////////////
    // Merging:

    /// <summary>
    /// Merges this object with its MatchPartners of the same definition: three make one of the
    /// next object up the chain and five make two, in this one's cell, whose land the merge heals;
    /// a merge that makes a dragon may also leave a purple star, as PurpleStarManager rolls.
    /// False, with nothing merged, for any other number or at the top of a chain. The partners are
    /// cleared either way.
    /// </summary>
    public bool TryActivateMatch()
    {
        List<DrawnObject> group = new List<DrawnObject> { this };
        if( MatchPartners != null ) {
            group.AddRange( MatchPartners.FindAll( p => p != null && p != this && p.Definition == Definition && !p.m_dying ) );
        }
        MatchPartners = null;

        MatchObjectDefinition next = NextInChain;
        if( next == null || ( group.Count != 3 && group.Count != 5 ) ) { return false; }

        Vector3 at = transform.position;
        MetaCell cell = m_metaCell;
        bool firstMade = next.m_discoveryState == DiscoveryItemStateID.Undiscovered;
        // Scored before the object is made, as making it may win the level.
        if( Game.Instance.CurrentLevel != null ) { Game.Instance.CurrentLevel.ScoreMerge( next, group.Count == 5 ? 2 : 1, this ); }
        foreach( DrawnObject member in group ) {
            CreateMatchParticlesFor( member );
            member.DestroyDrawnObject( DeathReasonID.Merged );
        }

        if( cell != null && cell.Anchor.TryInstantHeal() ) { LevelUtils.Stats.noOfTilesHealedByMerge++; }
        DrawnObject made = Create( next.Prefab, cell, 0f );
        if( cell == null ) { made.SetRootPosition( at ); }
        if( group.Count == 5 ) { CreateAtPointAndSwoopToFreeCell( next.PrefabName, at ); }
        if( next.IsAMonsterDef && PurpleStarManager.CanCreatePurpleStar() ) { CreateAtPointAndSwoopToFreeCell( k_purpleStar, at ); }

        LevelUtils.Stats.mergeCount++;
        if( group.Count == 5 ) { LevelUtils.Stats.comboCount++; }
        if( firstMade ) { Singleton<BrataRen.MergeDragons.GGProgressionDupeController>.Instance.TryOfferDupe( next, at ); }
        Menu_DragonBook.ForceUpdatePIPCount();
        return true;
    }

    /// <summary>
    /// Puts an object of another definition in this one's place; the book's pip follows, as after
    /// a merge.
    /// </summary>
    public DrawnObject DestroyAndReplaceWith( MatchObjectDefinition def )
    {
        MetaCell cell = m_metaCell;
        Vector3 at = transform.position;
        DestroyDrawnObject( DeathReasonID.PurposeFulfilled );

        DrawnObject replacement = Create( def.Prefab, cell, m_zOffset );
        if( replacement != null && cell == null ) { replacement.SetRootPosition( at ); }
        Menu_DragonBook.ForceUpdatePIPCount();
        return replacement;
    }

    //////////////////////////////////////////////////
    // Dying:

    public bool IsDying()
    {
        return m_dying;
    }

    /// <summary>
    /// Starts the object's death: it goes after delay seconds, with the match particles unless
    /// playEffects is false. False when it is already dying or gone.
    /// </summary>
    public bool TrySetToSetToDying( DeathReasonID reason, bool playEffects = true, float delay = 0f )
    {
        if( m_dying || m_removed ) { return false; }

        m_dying = true;
        m_deathReason = reason;
        m_deathTimer = new Timer( delay );
        if( playEffects ) { CreateMatchParticlesFor( this ); }
        return true;
    }

    /// <summary>
    /// An object container shows its object while the object is alive; a time-down meter (a
    /// glass case's) shows the time left on the object's offer, or its end once none is left.
    /// </summary>
    protected virtual void Update()
    {
        if( ObjContainer != null ) { ObjContainer.SetActive( !Dead ); }
        ProgressMeter_TimeDown meter = GetComponentInChildren<ProgressMeter_TimeDown>();
        if( meter != null ) {
            BrataRen.Framework.Services.Timing.TimerData offer = DupeOfferTimer;
            meter.m_duration = offer != null ? offer.Duration : 0f;
            meter.m_secondsLeft = offer != null ? offer.RemainingTime : 0f;
        }
        if( !m_dying || m_removed ) { return; }

        m_deathTimer.Update( Time.deltaTime );
        if( !m_deathTimer.Going ) { DestroyDrawnObject( m_deathReason ); }
    }

    /// <summary>
    /// Takes the object off the board at once: out of its cell and the lists, and destroyed.
    /// </summary>
    public virtual void DestroyDrawnObject( DeathReasonID reason = DeathReasonID.Destroyed )
    {
        if( m_removed ) { return; }
        m_removed = true;

        if( !IsIcon && Definition != null ) {
            if( DrawnObjectLists.ContainsKey( Definition ) ) { DrawnObjectLists[Definition].Remove( this ); }
            if( CategoryObjects.ContainsKey( Category ) ) { CategoryObjects[Category].Remove( this ); }
        }
        LeaveMetaCell();
        Deselect();
        Destroy( gameObject );
    }

    public void DestroyDrawnObject_UI_Icon()
    {
        m_removed = true;
        Destroy( gameObject );
    }

    //////////////////////////////////////////////////
    // Saving:

    /// <summary>
    /// Whether the object goes into the level's save: board objects that are not dying.
    /// </summary>
    public virtual bool ShouldSave()
    {
        return !IsIcon && !m_removed && !m_dying;
    }

    public virtual SaveData_DrawnObject GetSaveDataObject()
    {
        SaveData_DrawnObject data = new SaveData_DrawnObject();
        data.m_guid = GUID;
        data.m_prefabName = Definition.PrefabName;
        data.m_cellX = m_metaCell != null ? m_metaCell.Anchor.X : -1;
        data.m_cellY = m_metaCell != null ? m_metaCell.Anchor.Y : -1;
        data.m_posX = transform.position.x;
        data.m_posY = transform.position.y;
        data.m_spawnChargesLeft = m_spawnChargesLeft;
        data.m_immuneToDeath = MakeImmuneToDeathOnCreation;
        data.m_label = m_label != null ? m_label.text : string.Empty;
        data.m_loot.AddRange( CustomLootBundle.Items );

        LootOrb orb = GetComponent<LootOrb>();
        if( orb != null ) { data.m_lootOrbTreasure = new List<string>( orb.m_treasurePrefabNames ); }

        Component_Constructible site = GetComponent<Component_Constructible>();
        if( site != null ) { data.m_constructibleItem = site.m_itemPrefabName; }

        Component_MonsterHome home = GetComponent<Component_MonsterHome>();
        data.m_exists_monsterHome = home != null;
        if( home != null ) { data.m_monsterHomeComponent = home.GetSaveDataObject(); }

        EnemySpawnNexus nexus = GetComponent<EnemySpawnNexus>();
        data.m_exists_enemyNexus = nexus != null;
        if( nexus != null ) { data.m_enemyNexusData = nexus.GetSaveDataObject(); }

        BrataRen.Framework.Services.Timing.TimerData offer = DupeOfferTimer;
        if( offer != null ) {
            data.m_dupeItem = ObjContainer.m_object.name;
            data.m_dupeOfferEnd = System.DateTime.UtcNow.AddSeconds( offer.RemainingTime ).Ticks;
        }
        return data;
    }

    protected virtual void LoadFromSaveData( SaveData_DrawnObject data )
    {
        GUID = data.m_guid;
        LoadedFromSave = true;
        MakeImmuneToDeathOnCreation = data.m_immuneToDeath;
        m_spawnChargesLeft = data.m_spawnChargesLeft;
        if( m_spawnComponent != null && !m_spawnComponent.HasInfiniteSpawns && m_spawnChargesLeft <= 0 ) { m_spawnComponent = null; }
        Component_Nest nest = GetComponent<Component_Nest>();
        if( nest != null ) { nest.Tapped( m_spawnChargesLeft ); }
        if( data.m_label != string.Empty ) { SetLabel( data.m_label ); }
        CustomLootBundle.Items.AddRange( data.m_loot );

        if( data.m_lootOrbTreasure != null ) {
            GetOrAddComponent<LootOrb>().m_treasurePrefabNames.AddRange( data.m_lootOrbTreasure );
        }
        if( data.m_constructibleItem != string.Empty ) {
            GetOrAddComponent<Component_Constructible>().m_itemPrefabName = data.m_constructibleItem;
        }
        if( data.m_exists_monsterHome ) {
            GetOrAddComponent<Component_MonsterHome>().InitFromSaveData( data.m_monsterHomeComponent );
        }
        if( data.m_exists_enemyNexus ) {
            GetOrAddComponent<EnemySpawnNexus>().InitFromSaveData( data.m_enemyNexusData );
        }
        if( data.m_dupeItem != string.Empty ) {
            long secondsLeft = System.Math.Max( 0L, ( data.m_dupeOfferEnd - System.DateTime.UtcNow.Ticks ) / System.TimeSpan.TicksPerSecond );
            Singleton<BrataRen.MergeDragons.GGProgressionDupeController>.Instance.RestoreCase( this, MatchObjectDefinition.Definitions[data.m_dupeItem], secondsLeft );
        }
    }

    T GetOrAddComponent<T>() where T : Component
    {
        T component = GetComponent<T>();
        return component != null ? component : gameObject.AddComponent<T>();
    }

    public override string ToString()
    {
        return "DrawnObject(" + ( Definition != null ? Definition.PrefabName : name ) + ", " + GUID + ")";
    }
}
