/*
 * Spawns a single enemy at its owner's position once a random delay of 2 to 4 seconds of unpaused
 * time has passed. After that it stays idle for good. The prefab name and the spawned flag go
 * through save data, so a restored nexus that has already spawned does nothing. One of the init
 * methods must run before the delay ends, because SpawnEnemy needs the owner and the prefab name.
 */
using UnityEngine;

public class EnemySpawnNexus : MonoBehaviour
{
    private string m_enemyPrefabName;
    private DrawnObject m_owner;
    private bool m_spawned;
    /// <summary>
    /// The delay is picked per instance and is not saved. A nexus loaded before spawning therefore
    /// waits a fresh random delay.
    /// </summary>
    private Timer m_spawnDelay = new Timer(Globals.Random(2f, 4f));   // components use Update() to simulate

    public void InitZomblinType_NoPositionChange(string enemyPrefabToSpawn)
    {
        UniversalInit();
        m_enemyPrefabName = enemyPrefabToSpawn;
    }

    private void UniversalInit()
    {
        m_owner = GetComponent<DrawnObject>();
    }

    void Update()
    {
        if (m_spawned)
            return;
        if(Game.IsSimulationPaused())
            return;
        m_spawnDelay.Update(Time.deltaTime);
        if (m_spawnDelay.Going)
            return;
        SpawnEnemy();
        m_spawned = true;
    }

    public void SpawnEnemy()
    {
        DrawnObject enemy = DrawnObject.Create(PrefabDB.GetPrefab(this.m_enemyPrefabName), null, -0.5f);
        enemy.SetRootPosition(this.m_owner.Root.transform.position);
        enemy.AsEnemy.SpawnInit();

        // sfx stuff
        Singleton<AudioManager>.Instance.PlayAt_ItemLevelBased(Singleton<AudioManager>.Instance.SFX_Bundle_EnemyAppear, BundlePlayTypeID.BasedOnItemLevel, this.gameObject, enemy.Definition.ItemLevel, 1f);
        // One spawn in four, on average, also plays the laugh sound.
        if(Globals.Chance(0.25f))
            Singleton<AudioManager>.Instance.PlayAt(Singleton<AudioManager>.Instance.SFX_Bundle_EnemyLaugh, BundlePlayTypeID.Random, this.gameObject, 1f);

        ObjectAnim.PlayNewEnemyAppear(enemy);
    }

    public SaveData_EnemyNexus GetSaveDataObject()
    {
        return new SaveData_EnemyNexus()
        {
            m_enemyPrefabName = m_enemyPrefabName,
            m_spawned = m_spawned,
        };
    }

    public void InitFromSaveData(SaveData_EnemyNexus data)
    {
        m_enemyPrefabName = data.m_enemyPrefabName;
        m_spawned = data.m_spawned;
        UniversalInit();
    }
}
