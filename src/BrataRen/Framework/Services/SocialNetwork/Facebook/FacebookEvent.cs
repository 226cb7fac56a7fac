/*
 * Names the two Facebook events: a login and a score update.
 */
namespace BrataRen.Framework.Services.SocialNetwork.Facebook
{
    public enum FacebookEvent
    {
        LOGGED_IN,
        SCORE_UPDATED
    }
}
