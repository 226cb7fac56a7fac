using UnityEngine;

/// <summary>
/// The level HUD's modal that tells of gems bought. The HUD only holds it; no code asks anything
/// of it.
/// </summary>
public class Component_NGUI_ModalBoughtGems : MonoBehaviour
{
}
