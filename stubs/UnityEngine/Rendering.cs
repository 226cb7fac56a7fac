// Stand-in for Unity's rendering and physics components (the Unity engine is not here; nothing is drawn and
// nothing collides): they keep the values the game sets on them. Camera maps screen pixels to world points around
// where it stands.
namespace UnityEngine
{
    public class Sprite : Object
    {
    }

    public class Material : Object
    {
    }

    public class Texture2D : Object
    {
        public int width;
        public int height;

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }
    }

    public class Renderer : Component
    {
        public Material sharedMaterial;
        public Material material;
        public bool enabled = true;
        public int sortingOrder;
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    /// <summary>A world unit is k_pixelsPerUnit screen pixels; the middle of the screen shows where the camera stands.</summary>
    public class Camera : Behaviour
    {
        const float k_pixelsPerUnit = 100f;

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Vector3 at = transform.position;
            return new Vector3((position.x - Screen.width / 2f) / k_pixelsPerUnit + at.x, (position.y - Screen.height / 2f) / k_pixelsPerUnit + at.y, position.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 at = transform.position;
            return new Vector3((position.x - at.x) * k_pixelsPerUnit + Screen.width / 2f, (position.y - at.y) * k_pixelsPerUnit + Screen.height / 2f, position.z);
        }
    }

    public class Collider : Component
    {
    }

    public class BoxCollider : Collider
    {
    }

    public class Collider2D : Behaviour
    {
        public Vector2 offset;
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
    }
}
