using UnityEngine;

/// <summary>
/// The star set on a world-map marker; the marker keeps a reference to it.
/// </summary>
public class Component_MapStarSet : MonoBehaviour
{
}
