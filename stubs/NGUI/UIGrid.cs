// Stand-in for NGUI's UIGrid and NGUITools. The grid lays its children out in cells (sorted by name when
// `sorted`), on Start and when repositionNow is set; AddChild instantiates a prefab under a parent, Destroy takes
// an object out of its parent and destroys it. Nothing is drawn.
using System.Collections.Generic;
using UnityEngine;

public class UIGrid : MonoBehaviour
{
    public enum Arrangement
    {
        Horizontal,
        Vertical
    }

    public Arrangement arrangement = Arrangement.Horizontal;
    /// <summary>Cells a line before the next line starts; 0 for one line.</summary>
    public int maxPerLine;
    public float cellWidth = 200f;
    public float cellHeight = 200f;
    public bool sorted;
    public bool repositionNow;

    void Start()
    {
        Reposition();
    }

    void Update()
    {
        if (repositionNow)
        {
            repositionNow = false;
            Reposition();
        }
    }

    public void Reposition()
    {
        var children = new List<Transform>();
        foreach (Transform child in transform)
            children.Add(child);
        if (sorted)
            children.Sort((a, b) => string.CompareOrdinal(a.name, b.name));
        for (int i = 0; i < children.Count; i++)
        {
            int line = maxPerLine > 0 ? i / maxPerLine : 0;
            int cell = maxPerLine > 0 ? i % maxPerLine : i;
            bool horizontal = arrangement == Arrangement.Horizontal;
            float x = (horizontal ? cell : line) * cellWidth;
            float y = -(horizontal ? line : cell) * cellHeight;
            children[i].localPosition = new Vector3(x, y, children[i].localPosition.z);
        }
    }
}

public static class NGUITools
{
    public static GameObject AddChild(GameObject parent, GameObject prefab)
    {
        GameObject go = Object.Instantiate(prefab, parent != null ? parent.transform : null);
        if (parent != null)
        {
            go.transform.localPosition = Vector3.zero;
            go.transform.localScale = Vector3.one;
        }
        return go;
    }

    public static void Destroy(Object obj)
    {
        if (obj is GameObject go)
            go.transform.SetParent(null, false);
        Object.Destroy(obj);
    }
}
