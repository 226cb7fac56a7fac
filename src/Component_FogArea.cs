using UnityEngine;

/// <summary>
/// Fog over a rectangle of board cells. Nothing can be put on fogged cells; the fog lifts when
/// its goal is complete or, for premium land on sale, when the land is bought (its goal only
/// opens the sale).
/// </summary>
public class Component_FogArea : MonoBehaviour
{
    // The covered cells: m_width by m_height from cell (m_x, m_y).
    public int m_x;
    public int m_y;
    public int m_width = 1;
    public int m_height = 1;

    /// <summary>
    /// Empty for plain fog; FogMap.k_premiumLandID or k_premiumLandID2 for land sold for gems.
    /// </summary>
    public string m_premiumLandId = string.Empty;

    /// <summary>
    /// What lifts plain fog; may be null for fog that only a purchase lifts.
    /// </summary>
    public Goal m_fogGoal;

    bool m_unfogged;

    /// <summary>
    /// Premium land while it is on sale; land that is not is plain fog.
    /// </summary>
    bool IsForSale { get { return m_premiumLandId != string.Empty && FogMap.IsPremiumLandOffered( m_premiumLandId ); } }

    bool IsGoalComplete { get { return m_fogGoal != null && m_fogGoal.Complete; } }

    bool IsBought {
        get {
            if( m_premiumLandId == string.Empty ) { return false; }
            return ShopSaveManager.HardCoinEverPurchased( m_premiumLandId == FogMap.k_premiumLandID ? PremiumCurrencyPackDefinition.GetPremiumLandDefinition() : PremiumCurrencyPackDefinition.GetPremiumLand2Definition() );
        }
    }

    void Start()
    {
        Singleton<Board>.Instance.m_fogMap.FogAreas.Add( this );
        SetFogged( true );
        // Fog lifted or land bought before this visit stays lifted, without telling it again.
        if( IsBought || ( IsGoalComplete && !IsForSale ) ) { Unfog( false ); }
    }

    void Update()
    {
        if( IsGoalComplete && !IsForSale ) { Unfog(); }
    }

    /// <summary>
    /// Lifts the fog: its cells are free again and the area goes away.
    /// </summary>
    public void Unfog()
    {
        Unfog( true );
    }

    void Unfog( bool tell )
    {
        if( m_unfogged ) { return; }
        m_unfogged = true;

        SetFogged( false );
        Singleton<Board>.Instance.m_fogMap.FogAreas.Remove( this );
        Destroy( gameObject );
        if( tell && Game.InAHomeArea ) { UnityCustomEventSender.MatchDragons_Home_Unfog( name ); }
    }

    void SetFogged( bool fogged )
    {
        for( int x = m_x; x < m_x + m_width; x++ ) {
            for( int y = m_y; y < m_y + m_height; y++ ) {
                Cell cell = Singleton<Board>.Instance.GetCell( x, y );
                if( cell != null ) { cell.Fogged = fogged; }
            }
        }
    }

    /// <summary>
    /// A tap on the fog shows what lifts it: the premium land panel, or the fog goal's panel.
    /// </summary>
    void OnMouseUpAsButton()
    {
        if( IsForSale ) {
            Singleton<InLevel_UIEventHandler>.Instance.TryShowPremiumLandFogGoalInfoPanel( IsGoalComplete, m_premiumLandId );
        } else if( m_fogGoal != null ) {
            Singleton<InLevel_UIEventHandler>.Instance.TryShowFogGoalInfoPanel( this );
        }
    }
}
