/*
 * Decides whether a purple star may appear: never in child mode or in event or challenge areas,
 * otherwise by Globals.Chance with 0.05.
 */
using UnityEngine;

public static class PurpleStarManager
{
    const float K_CHANCE_OF_DRAGON_STAR = 0.05f;

    public static bool CanCreatePurpleStar()
    {
        if(Game.ChildModeOn)
        {
            return false;
        }

        if(Game.InAnEventArea || Game.InAChallengeArea)
        {
            return false;
        }
        
        return Globals.Chance(K_CHANCE_OF_DRAGON_STAR);
    }
}
