// Stand-in for NGUI's widgets (UIWidget, UISprite, UILabel, UITexture): each keeps the values the game sets
// (colour, alpha, size, anchors, sprite name, text, effect, uv rect). Nothing is drawn.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    /// <summary>An edge's anchor: its offset in pixels (the stand-in anchors to the parent's centre).</summary>
    [System.Serializable]
    public class AnchorPoint
    {
        public Transform target;
        public float relative;
        public int absolute;

        public void Set(Transform t, float relativeOffset, float absoluteOffset)
        {
            target = t;
            relative = relativeOffset;
            absolute = (int)absoluteOffset;
        }
    }

    public Color color = Color.white;
    public int width = 100;
    public int height = 100;
    public AnchorPoint bottomAnchor = new AnchorPoint();
    public AnchorPoint topAnchor = new AnchorPoint();

    public float alpha
    {
        get { return color.a; }
        set { color.a = value; }
    }

    /// <summary>Lays the widget out from its anchors: its bottom and top edges at their offsets.</summary>
    public void UpdateAnchors()
    {
        height = topAnchor.absolute - bottomAnchor.absolute;
        Vector3 p = transform.localPosition;
        transform.localPosition = new Vector3(p.x, (topAnchor.absolute + bottomAnchor.absolute) * 0.5f, p.z);
    }
}

public class UISprite : UIWidget
{
    public string spriteName = string.Empty;
}

public class UILabel : UIWidget
{
    public enum Effect
    {
        None,
        Shadow,
        Outline
    }

    public string text = string.Empty;
    public Effect effectStyle = Effect.None;
    public Color effectColor = new Color(0f, 0f, 0f, 1f);
}

public class UITexture : UIWidget
{
    public Rect uvRect = new Rect(0f, 0f, 1f, 1f);
}
