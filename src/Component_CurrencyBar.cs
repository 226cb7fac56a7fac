using UnityEngine;

/// <summary>
/// A currency's bar on the level's HUD (coins, stone, gems, energy). The HUD only holds it; no code
/// asks anything of it.
/// </summary>
public class Component_CurrencyBar : MonoBehaviour
{
}
