/// <summary>
/// Holds scene references to a glass sprite, a cracks sprite and an explosion parent object.
/// </summary>
public class ProgressionDupe : UnityEngine.MonoBehaviour
{

	public UnityEngine.SpriteRenderer glass;
	public UnityEngine.SpriteRenderer cracks;
	public UnityEngine.GameObject explosionParent;
}
