using UnityEngine;

/// <summary>
/// The space a board object stands in: its anchor cell and the object in it, if any. Every
/// object here covers one cell, so the area is 1.
/// </summary>
public class MetaCell
{
    public Cell        Anchor;
    public DrawnObject Occupant;

    public MetaCell( Cell anchor )
    {
        Anchor = anchor;
    }

    public int     Area     { get { return 1; } }
    public Vector3 Position { get { return Anchor.Position; } }

    /// <summary>
    /// Empty and clear of fog, so an object may be put in it.
    /// </summary>
    public bool IsFree { get { return Occupant == null && !Anchor.Fogged; } }

    public override string ToString()
    {
        return "MetaCell(" + Anchor.X + ", " + Anchor.Y + ")";
    }
}
