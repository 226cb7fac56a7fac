namespace BrataRen.Framework.Services.SocialNetwork.Facebook
{
    /// <summary>
    /// A Facebook user with the score the app keeps for them.
    /// </summary>
    public class ScoredFBUser : FBUser
    {
        public long Score;
    }
}
