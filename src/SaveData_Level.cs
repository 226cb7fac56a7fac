/*
 * Write puts out the format, then id, time and healed cells. It then writes a count and each
 * object, a count and each goal, and the score last; Read follows that order. The score was added
 * in format 2 and sits at the end, so format 1 files, which stop before it, still read.
 */
using System.Collections.Generic;

/// <summary>
/// A level as saved to its own file: its time and score, its board's healed land, its objects
/// and its goals.
/// </summary>
public class SaveData_Level
{
    public const int Format = 2;

    public string m_levelID = string.Empty;
    public float  m_timePlayed;
    public int    m_score;
    public string m_healedCells = string.Empty;
    public List<SaveData_DrawnObject> m_drawnObjectsData = new List<SaveData_DrawnObject>();
    public List<SaveData_Goal>        m_goalsData = new List<SaveData_Goal>();

    public SaveData_Level()
    {
    }

    public SaveData_Level( ES2Reader r )
    {
        Read( r );
    }

    public void Write( ES2Writer w )
    {
        w.Write( Format );
        w.Write( m_levelID );
        w.Write( m_timePlayed );
        w.Write( m_healedCells );

        w.Write( m_drawnObjectsData.Count );
        foreach( SaveData_DrawnObject drawnObjData in m_drawnObjectsData ) { drawnObjData.Write( w ); }

        w.Write( m_goalsData.Count );
        foreach( SaveData_Goal goalData in m_goalsData ) { goalData.Write( w ); }

        w.Write( m_score );
    }

    public void Read( ES2Reader r )
    {
        int format = r.Read<int>();
        if( format < 1 ) {
            // A format below 1 is reported and nothing is read, so the fields keep their values.
            GuiManager.ErrorMessage( "Unsupported save format (" + format + ") when loading: " + this );
            return;
        }

        m_levelID = r.Read<string>();
        m_timePlayed = r.Read<float>();
        m_healedCells = r.Read<string>();

        int numDrawnObjects = r.Read<int>();
        // Read appends to the lists without clearing them, so it expects a fresh object such as
        // the ES2Reader constructor gives.
        for( int i = 0; i < numDrawnObjects; i++ ) { m_drawnObjectsData.Add( new SaveData_DrawnObject( r ) ); }

        int numGoals = r.Read<int>();
        for( int i = 0; i < numGoals; i++ ) { m_goalsData.Add( new SaveData_Goal( r ) ); }

        // Format 1 leaves m_score at its current value, 0 on a new object.
        if( format >= 2 ) { m_score = r.Read<int>(); }
    }
}
