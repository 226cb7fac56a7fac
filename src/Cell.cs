using UnityEngine;

/// <summary>
/// One square of the board: its place, whether its land is healed, whether fog covers it, and
/// the meta cell that an object stands in.
/// </summary>
public class Cell
{
    public int      X;
    public int      Y;
    public bool     Healed;
    public bool     Fogged;
    public MetaCell Meta;

    public Cell( int x, int y, bool healed )
    {
        X = x;
        Y = y;
        Healed = healed;
        Meta = new MetaCell( this );
    }

    public Vector3 Position { get { return new Vector3( X + 0.5f, Y + 0.5f, 0f ) * Board.k_cellSize; } }

    /// <summary>
    /// Heals dead land; false if it was healed already or fog covers it.
    /// </summary>
    public bool TryInstantHeal()
    {
        if( Healed || Fogged ) { return false; }
        Healed = true;
        return true;
    }

    /// <summary>
    /// Heals the eight cells around this one. A neighbor healer standing on a cell healed here
    /// heals in turn, so healing spreads for as long as healers are reached. True if any cell was
    /// healed.
    /// </summary>
    public bool TryInfiniteHealNeighbors()
    {
        bool healedAny = false;
        foreach( Cell neighbor in Singleton<Board>.Instance.GetNeighbors( this ) ) {
            if( !neighbor.TryInstantHeal() ) { continue; }
            healedAny = true;
            LevelUtils.Stats.noOfTilesHealedByBoosts++;
            DrawnObject occupant = neighbor.Meta.Occupant;
            if( occupant != null ) {
                Component_NeighborHealer healer = occupant.GetComponent<Component_NeighborHealer>();
                if( healer != null ) { healer.NeighborWasHealed(); }
            }
        }
        return healedAny;
    }
}
