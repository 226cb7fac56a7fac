// Stand-in for Unity's rendering and physics components (the Unity engine is not here; nothing is drawn and
// nothing collides): they keep the values the game sets on them. Camera maps screen to world points 1:1.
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

    public class Camera : Behaviour
    {
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            return position;
        }
    }

    public class Collider : Component
    {
        public bool enabled = true;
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
