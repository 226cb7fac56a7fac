using UnityEngine;

/// <summary>
/// Fog over a rectangle of board cells. Nothing can be put on fogged cells; the fog lifts when
/// its goal is complete or, for premium land, when the land is bought.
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

    void Start()
    {
        Singleton<Board>.Instance.m_fogMap.FogAreas.Add( this );
        SetFogged( true );
    }

    void Update()
    {
        if( m_fogGoal != null && m_fogGoal.Complete ) { Unfog(); }
    }

    /// <summary>
    /// Lifts the fog: its cells are free again and the area goes away.
    /// </summary>
    public void Unfog()
    {
        if( m_unfogged ) { return; }
        m_unfogged = true;

        SetFogged( false );
        Singleton<Board>.Instance.m_fogMap.FogAreas.Remove( this );
        Destroy( gameObject );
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
        if( m_premiumLandId != string.Empty ) {
            Singleton<InLevel_UIEventHandler>.Instance.TryShowPremiumLandFogGoalInfoPanel( m_fogGoal != null && m_fogGoal.Complete, m_premiumLandId );
        } else if( m_fogGoal != null ) {
            Singleton<InLevel_UIEventHandler>.Instance.TryShowFogGoalInfoPanel( this );
        }
    }
}
