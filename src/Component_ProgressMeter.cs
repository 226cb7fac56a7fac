using UnityEngine;

/// <summary>
/// A progress meter in the world over a board object. Meters are made in UI pixels, so this is
/// the scale that brings one to world size.
/// </summary>
public class Component_ProgressMeter : MonoBehaviour
{
    public static readonly Vector3 k_NGUItoWorldProgressMeterScale = new Vector3( 0.01f, 0.01f, 1f );
}
