/*
 * Saves a chest slot as a format number, the prefab name, the unlock start as Ticks and the
 * started flag. Read takes them back in that order when the format is at least 1. ToVictoryChestVO
 * copies the three fields into a new VictoryChestVO.
 */
using System;
using BrataRen.MergeDragons.BrataRen.Game.RetentionChests.Victory;

/// <summary>
/// A victory chest slot as saved with the player data.
/// </summary>
public class SaveData_VictoryChest
{
    public const int Format = 1;

    public string m_chestPrefabName;
    public DateTime m_timeUnlockStarted;
    public bool m_hasStartedUnlocking;

    public SaveData_VictoryChest()
    {
    }

    public SaveData_VictoryChest(ES2Reader r)
    {
        Read(r);
    }

    public void Write(ES2Writer w)
    {
        w.Write(Format);
        w.Write(m_chestPrefabName);
        w.Write(m_timeUnlockStarted.Ticks);
        w.Write(m_hasStartedUnlocking);
    }

    public void Read(ES2Reader r)
    {
        int formatUsed = r.Read<int>();
        if (formatUsed >= 1)
        {
            m_chestPrefabName = r.Read<string>();
            // DateTime(long) gives Kind Unspecified, so a start time saved as UTC comes back
            // without its UTC mark.
            m_timeUnlockStarted = new DateTime(r.Read<long>());
            m_hasStartedUnlocking = r.Read<bool>();
        }
    }

    public VictoryChestVO ToVictoryChestVO()
    {
        VictoryChestVO chest = new VictoryChestVO();
        chest.m_chestPrefabName = m_chestPrefabName;
        chest.m_timeUnlockStarted = m_timeUnlockStarted;
        chest.m_hasStartedUnlocking = m_hasStartedUnlocking;
        return chest;
    }
}
