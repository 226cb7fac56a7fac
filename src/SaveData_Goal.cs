/*
 * Saves and loads one goal's progress, starting each record with a format number so records
 * written in older formats can still be read.
 */
using UnityEngine;

public class SaveData_Goal
{
    public const int Format = 2;

    public string m_localID;
    public int m_timesDoneSoFar;
    public bool m_completed;
    public bool m_everViewed;

    public SaveData_Goal()
    {
    }

    public SaveData_Goal(ES2Reader r )
    {
        Read( r );
    }

    public void Write(ES2Writer w)
    {
        w.Write(Format);
        w.Write(m_localID);
        w.Write(m_timesDoneSoFar);
        w.Write(m_completed);
        w.Write(m_everViewed);
    }

    public void Read(ES2Reader r)
    {
        // Format 1 records hold the id, count and completed flag, and format 2 adds the viewed
        // flag, which is set to false for older records. Read must consume values in the same
        // order Write produces them.
        int formatUsed = r.Read<int>();
        if (formatUsed >= 1)
        {
            m_localID = r.Read<string>();
            m_timesDoneSoFar = r.Read<int>();
            m_completed = r.Read<bool>();
        }

        if (formatUsed >= 2)
        {
            m_everViewed = r.Read<bool>();
        }
        else
        {
            m_everViewed = false;
        }
    }

}
