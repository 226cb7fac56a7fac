using UnityEngine;

/// <summary>
/// The level HUD's modal for collecting the daily pass's gems. The HUD only holds it; no code asks
/// anything of it.
/// </summary>
public class Component_NGUI_ModalCollectDailyGems : MonoBehaviour
{
}
