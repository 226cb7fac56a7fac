using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The dragon book: a row for each dragon on the board, each with its info and, where three or five
/// alike can merge, a merge button. The HUD's book button shows while there are dragons, with a pip
/// counting the kinds of dragon that can merge.
/// </summary>
public class Menu_DragonBook : MonoBehaviour
{
    const int k_minDragonsToMerge = 3;

    public UIGrid m_dragonGrid;

    public static bool ShouldDragonBookButtonBeVisible
    {
        get { return Dragons().Count > 0; }
    }

    public static void ForceUpdatePIPCount()
    {
        // A kind counts once however many of it can merge.
        Dictionary<MatchObjectDefinition, int> mergeableByKind = new Dictionary<MatchObjectDefinition, int>();
        foreach (Monster dragon in Dragons())
        {
            if (dragon.IsMergeableFromDragonBookUI())
            {
                int count;
                mergeableByKind.TryGetValue(dragon.Definition, out count);
                mergeableByKind[dragon.Definition] = count + 1;
            }
        }
        int kindsToMerge = 0;
        foreach (int count in mergeableByKind.Values)
        {
            if (count >= k_minDragonsToMerge)
            {
                kindsToMerge++;
            }
        }

        InLevel_UIEventHandler ui = Singleton<InLevel_UIEventHandler>.Instance;
        ui.DragonBook_Pip.SetActive(kindsToMerge > 0);
        ui.Label_DragonBook_PipCount.text = kindsToMerge.ToString();
    }

    /// <summary>
    /// The HUD's book button: opening the book lists the dragons as they are now, a row each,
    /// named after the dragon's prefab. The rows stay while the book is hidden behind a dialog
    /// of its own.
    /// </summary>
    public static void Open()
    {
        Menu_DragonBook book = Singleton<InLevel_UIEventHandler>.Instance.Modal_DragonBook;
        book.gameObject.SetActive(true);
        book.ClearRows();
        foreach (Monster dragon in Dragons())
        {
            GameObject row = new GameObject("ScrollItem_" + dragon.Definition.PrefabName);
            row.transform.SetParent(book.m_dragonGrid.transform, false);
            row.AddComponent<ScrollItem_DragonBookDragon>().SetInfo(dragon);
        }
        book.m_dragonGrid.Reposition();
    }

    public void CloseAndClear()
    {
        ClearRows();
        gameObject.SetActive(false);
    }

    void ClearRows()
    {
        foreach (Transform row in m_dragonGrid.transform)
        {
            row.SetParent(null);
            Destroy(row.gameObject);
        }
    }

    /// <summary>
    /// The living dragons on the board.
    /// </summary>
    static List<Monster> Dragons()
    {
        List<Monster> dragons = new List<Monster>();
        foreach (List<DrawnObject> drawnObjects in DrawnObject.DrawnObjectLists.Values)
        {
            foreach (DrawnObject drawnObject in drawnObjects)
            {
                if (drawnObject.AsMonster != null && !drawnObject.Dead)
                {
                    dragons.Add(drawnObject.AsMonster);
                }
            }
        }
        return dragons;
    }
}
