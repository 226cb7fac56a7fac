/*
 * Shows one child sprite per remaining spawn charge of the parent DrawnObject. It hides the extra
 * sprites as charges drop and destroys its game object when they reach zero. Start logs an error
 * and removes it when the parent is not a DrawnObject, there are no sprites, there is no spawn
 * component or definition, or spawns are infinite. Outside a level or home it removes itself
 * silently.
 */
using UnityEngine;

public class SpawnVisualizer : MonoBehaviour
{
    private SpriteRenderer[] m_visualizers;
    private DrawnObject m_drawnObject;
    /// <summary>
    /// Set to the sprite count in Start. While charges are below it, Update reapplies the alignment
    /// every frame.
    /// </summary>
    private int m_visualsEnabled;

    void Start()
    {
        m_drawnObject = transform.parent.GetComponent<DrawnObject>();
        if (m_drawnObject == null)
        {
            KillSelf("SpawnVisualizer was not a direct child of a DrawnObject. It needs to be. Suiciding now.");
            return;
        }

        m_visualizers = GetComponentsInChildren<SpriteRenderer>();
        if (m_visualizers == null || m_visualizers.Length == 0)
        {
            KillSelf("SpawnVisualizer could not find any sprite renderers childed to it.");
            return;
        }

        m_visualsEnabled = m_visualizers.Length;

        if (Game.InLevelOrHome == false)
        {
            KillSelf(string.Empty);

            return;
        }

        if (m_drawnObject.m_spawnComponent == null || m_drawnObject.Definition.SpawnDefinition == null)
        {
            KillSelf("SpawnVisualizer was on an object that had no spawn component / definition: " + m_drawnObject.Definition.Name);
            return;
        }

        if (m_drawnObject.Definition.SpawnDefinition.HasInfiniteSpawns == true)
        {
            KillSelf("SpawnVisualizer was on an object that has infinite spawns: " + m_drawnObject.Definition.Name);
            return;
        }
    }

    void Update()
    {
        if (m_drawnObject == null || m_drawnObject.gameObject == null || m_drawnObject.m_spawnComponent == null)
        {
            KillSelf(string.Empty);
            return;
        }

        // Charges at or above the sprite count change nothing. Zero charges removes the visualizer
        // entirely.
        if(m_drawnObject.m_spawnChargesLeft < m_visualsEnabled)
        {
            if (m_drawnObject.m_spawnChargesLeft == 0)
            {
                KillSelf(string.Empty);
            }
            else
            {
                AlignToSpawnCount();
            }            
        }
    }

    void AlignToSpawnCount()
    {
        // With 4 sprites and 2 charges, sprites 0 and 1 stay active and sprites 2 and 3 are
        // hidden.
        for (int i = 0; i < m_visualizers.Length; ++i)
        {
            if (i < m_drawnObject.m_spawnChargesLeft)
                m_visualizers[i].gameObject.SetActive(true);
            else
                m_visualizers[i].gameObject.SetActive(false);
        }
    }
    
    void KillSelf(string message = "")
    {
        if (message != string.Empty)
        {
            GuiManager.ErrorMessage(message);
        }
        enabled = false;

        // This destroys the whole game object, not just this component, so the sprites go too.
        GameObject.Destroy(this.gameObject);
    }
}
