/*
 * Keeps a static registry, keyed by GUID, of save data for monsters that have a home level; these
 * are saved to their own file rather than a level file. UpdateMonsterData adds or refreshes a
 * monster's snapshot when it belongs in the registry and removes it otherwise. Write and Read
 * store the registry as a format number, a count and the entries. Read skips broken entries and
 * adds one random base-camp dragon for each skipped entry. Other helpers pick a random at-home
 * monster of a given type and send a summoned monster back home.
 */
using UnityEngine;
using System;
using System.Linq;

public class OwnedMonsterManager
{
    /// <summary>
    /// Each value is a snapshot taken when it was stored, so it goes stale until UpdateMonsterData
    /// runs again for that monster.
    /// </summary>
    public static UberDictionary<ulong, SaveData_DrawnObject> OwnedMonsters = new UberDictionary<ulong, SaveData_DrawnObject>("Owned Monsters", "OwnedMonsterManager.cs");

    public const float k_unSummonTime = 5.0f;

    private const string k_file = "_ownedMonsters";

    /// <summary>
    /// An existing entry is left as it is. Use UpdateMonsterData to refresh it.
    /// </summary>
    public static void TryAddMonster(Monster monster)
    {
        if (OwnedMonsters.ContainsKey(monster.GUID))
            return;
        SaveData_DrawnObject saveData = monster.GetSaveDataObject();
        OwnedMonsters.Add(monster.GUID, saveData);
    }

    public static void TryRemoveMonster(Monster monster)
    {
        if (!OwnedMonsters.ContainsKey(monster.GUID) )
            return;
        OwnedMonsters.Remove(monster.GUID);
    }

    public static System.Collections.Generic.List<SaveData_DrawnObject> GetMonstersWithCurrentLevel(string currentLevelID)
    {
        System.Collections.Generic.List<SaveData_DrawnObject> monstersWithCurrentLevel = new System.Collections.Generic.List<SaveData_DrawnObject>();
        foreach (var monsterData in OwnedMonsters.Values)
        {
            if (monsterData.m_monsterData.m_currentLevelID == currentLevelID)
                monstersWithCurrentLevel.Add(monsterData);
        }
        
        return monstersWithCurrentLevel;
    }

    public static void UpdateMonsterData(Monster monsterToUpdate)
    {
        if (MonsterBelongsInOwnedList(monsterToUpdate))
        {
            TryAddMonster(monsterToUpdate);
            // Overwriting after TryAddMonster replaces an older snapshot as well as a newly added
            // one.
            OwnedMonsters[monsterToUpdate.GUID] = monsterToUpdate.GetSaveDataObject();
        }
        else
        {
            TryRemoveMonster(monsterToUpdate);
        }
    }

    public static void UpdateAllOwnedMonsterDataFromCurrentLevel()
    {
        foreach (var monster in Monster.Monsters)
        {
            UpdateMonsterData(monster);
        }
    }

    /// <summary>
    /// A monster belongs here only if it saves at all and has a non-empty home level.
    /// </summary>
    public static bool MonsterBelongsInOwnedList(Monster monster)
    {
        if (monster.ShouldSave() == false)
        {
            return false;
        }
        else
        {
            if (!(monster.m_homeLevelID == string.Empty))
                return true;
            else
                return false;
        }

    }

    /// <summary>
    /// This returns true only when MonsterBelongsInOwnedList is false because the home level is
    /// empty, and the current level is set. So a saved monster goes to at most one of the two
    /// files.
    /// </summary>
    public static bool ShouldSaveMonsterToNormalLevelFile(Monster monster)
    {
        if (monster.ShouldSave() == false)
        {
            return false;
        }
        if (!(monster.m_homeLevelID == string.Empty))
            return false;
        if (monster.m_currentLevelID == string.Empty)
            return false;
        return true;
    }

    /// <summary>
    /// The scan starts at a random index. The first pass runs from randResult to the end, and the
    /// second from the start up to randResult. With 5 entries and randResult 3, it checks 3 and 4,
    /// then 0 through 3. It returns null when nothing matches.
    /// </summary>
    public static SaveData_DrawnObject GetMonsterOfTypeFromHomeArea(MonsterTypeID type, bool allowMonstersThatAreCarryingSomething)
    {
        int randResult = Globals.RandomInt(0, OwnedMonsterManager.OwnedMonsters.Count-1);
        
        SaveData_DrawnObject wantedMonsterData = null;

        int counter = -1;
        foreach(var kvp in OwnedMonsters)
        {
            ++counter;
            if (counter < randResult)
            {
                continue;
            }
            if (IsMonsterAtIndexOfTypeAndAtHome(counter, type, kvp.Value))
            {
                // A carrying monster is skipped unless allowed, and the scan moves on rather than
                // stopping.
                if(!allowMonstersThatAreCarryingSomething && kvp.Value.m_monsterData.m_exists_carryObject)
                {
                    continue;
                }
                wantedMonsterData = kvp.Value;
                break;
            }
        }
        if (wantedMonsterData == null)
        {
            counter = -1;
            foreach (var kvp in OwnedMonsters)
            {
                ++counter;
                if (counter > randResult)
                {
                    break;
                }
                if (IsMonsterAtIndexOfTypeAndAtHome(counter, type, kvp.Value))
                {
                    if (!allowMonstersThatAreCarryingSomething && kvp.Value.m_monsterData.m_exists_carryObject)
                    {
                        continue;
                    }
                    wantedMonsterData = kvp.Value;
                    break;
                }
            }
        }


        return wantedMonsterData;
    }

    /// <summary>
    /// A match must be at home and either the type is RANDOM or the definition's monster type
    /// equals it.
    /// </summary>
    private static bool IsMonsterAtIndexOfTypeAndAtHome(int index, MonsterTypeID type, SaveData_DrawnObject objData)
    {
        MonsterDefinition def = null;

        if (objData.m_monsterData.IsAtHome == true)
        {
            def = MatchObjectDefinition.Definitions[objData.m_prefabName] as MonsterDefinition;
            if (type == MonsterTypeID.RANDOM || def.MonsterType == type)
            {
                return true;
            }
        }
        return false;
    }

    public static string SaveFileName
    {
        get {
            return k_file + ".txt";
        }
    }
    public static string TempSaveFileName
    {
        get {
            return k_file + "_TEMP.txt";
        }
    }
    public static string BackupSaveFileName
    {
        get {
            return k_file + "_BACKUP.txt";
        }
    }

    static int SaveFormat = 1;

    /// <summary>
    /// Layout: the format int, the count, then each entry in registry order. Read expects the same
    /// order.
    /// </summary>
    public static void Write(ES2Writer w)
    {
        w.Write(SaveFormat);

        w.Write(OwnedMonsters.Count);

        foreach(var data in OwnedMonsters.Values)
        {
            data.Write(w);
        }
    }

    /// <summary>
    /// A stored format below 1 reads nothing more and leaves the registry untouched. The registry
    /// is cleared only when entries follow.
    /// </summary>
    public static void Read(ES2Reader r)
    {
        int loadedFormat = r.Read<int>();
        int errorCount = 0;

        if (loadedFormat >= 1)
        {
            OwnedMonsters.Clear();
            
            int numLoaded = r.Read<int>();
            for (int i = 0; i < numLoaded; ++i)
            {
                SaveData_DrawnObject readInData = new SaveData_DrawnObject(r);

                // Broken entries are still read in full, so the reader stays aligned for the next
                // monster, and are then skipped; a fallback camp dragon takes the place of each.
                if(IsInvalidMonsterData(readInData, i))
                {
                    errorCount += 1;
                    continue;
                }

                OwnedMonsters.Add(readInData.m_guid, readInData);
            }
        }

        if (errorCount > 0)
        {
            GuiManager.ErrorMessage("Total errors when loading saved monster data: " + errorCount);
            AddFailDragons(errorCount);
        }
    }

    /// <summary>
    /// Candidate prefab ids for replacement dragons. Each must be a key of
    /// MatchObjectDefinition.Definitions.
    /// </summary>
    static string[] k_FAIL_DRAGONS = new string[]
    {
        "Dragon_Life_1_Root",
        "Dragon_Crimson_1_Root",
        "Dragon_Toadstool_3_Root",
        "Dragon_Golem_2_Root",
        "Dragon_Sharp_1_Root",
        "Dragon_Tribal_2_Root",
        "Dragon_Spotted_1_Root",
        "Dragon_Green_1_Root",
        "Dragon_Rock_3_Root",
        "Dragon_Grass_2_Root",
        "Dragon_Grass_2_Root",
        "Dragon_Crimson_2_Root",
    };

    /// <summary>
    /// Returns true at the first failing check, logging which check failed and the entry's position
    /// in the file.
    /// </summary>
    private static bool IsInvalidMonsterData(SaveData_DrawnObject loadedData, int monsterNumber)
    {
        if(loadedData.m_prefabName == string.Empty)
        {
            GuiManager.ErrorMessage("Found invalid monster save data (empty prefab ID) when loading monster number " + monsterNumber
                + " Other parts of its data may be corrupted as well.");
            return true;
        }
        if(loadedData.m_monsterData == null)
        {
            GuiManager.ErrorMessage("Found invalid monster save data (null monster data in the DrawnObject definition) when loading monster number " + monsterNumber
                + " Other parts of its data may be corrupted as well.");
            return true;
        }

        return false;
    }

    /// <summary>
    /// Each replacement is fresh save data whose home and current levels are both base camp.
    /// </summary>
    private static void AddFailDragons(int numToAdd)
    {
        for (int i = 0; i < numToAdd; ++i)
        {
            MatchObjectDefinition faildragInfo = MatchObjectDefinition.Definitions[Globals.RandomElement<string>(k_FAIL_DRAGONS)];
            SaveData_DrawnObject faildragData = DrawnObject.Create_SaveData(faildragInfo);
            faildragData.m_monsterData.SetHomeAndCurrentIDsToBaseCamp();
            OwnedMonsters.Add(faildragData.m_guid, faildragData);
        }
    }

    public static void UnSummon(Monster monster)
    {
        monster.m_currentLevelID = monster.m_homeLevelID;               // monster must own its current state, regardless of where they get saved to
        SaveData_Monster monsterData = OwnedMonsters[monster.GUID].m_monsterData;
        // The registry entry is updated too, so the saved record already places the monster at
        // home while the live object is removed. The monster must already be in the registry, or
        // this lookup fails.
        monsterData.m_currentLevelID = monster.m_homeLevelID;

        Globals.CreateFromPrefabAt("ParticleRoot_UnSummon", monster.transform.position);

        Singleton<AudioManager>.Instance.PlayAt((Singleton<AudioManager>.Instance.SFX_UnSummonDragon), monster.transform.position, 1f);

        FloatingText.CreateInfoText(I2.Loc.ScriptLocalization.Script.Info_ReturningToCamp, InfoTextColorID.Green, monster);

        DrawnObject.CreateMatchParticlesFor(monster);

        // It first tries a timed dying state lasting k_unSummonTime. If that is refused, the
        // object is destroyed at once.
        bool setToDyingSuccessfully = monster.TrySetToSetToDying(DeathReasonID.UnSummoned, false, k_unSummonTime);
        if (!setToDyingSuccessfully)
        {
            monster.DestroyDrawnObject(DeathReasonID.UnSummoned);
        }
    }
}
