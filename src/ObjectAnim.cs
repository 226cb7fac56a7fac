using UnityEngine;

/// <summary>
/// Short animations of board objects.
/// </summary>
public static class ObjectAnim
{
    const float k_enemyAppearTime = 0.5f;

    /// <summary>
    /// A new enemy grows from nothing to its size.
    /// </summary>
    public static void PlayNewEnemyAppear( DrawnObject enemy )
    {
        enemy.transform.localScale = Vector3.zero;
        LeanTween.scale( enemy.Root, enemy.RestingScale, k_enemyAppearTime ).setEase( LeanTweenType.easeOutBack );
    }
}
