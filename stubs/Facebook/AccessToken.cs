// Stand-in for the Facebook SDK's Facebook.Unity.AccessToken: the token of the player logged in through the
// Facebook stand-in (FacebookAdapterService), null while no one is.
using System.Collections.Generic;

namespace Facebook.Unity
{
    public class AccessToken
    {
        public static AccessToken CurrentAccessToken { get; internal set; }

        public string TokenString { get; private set; }

        public string UserId { get; private set; }

        internal AccessToken(string tokenString, string userId, IEnumerable<string> permissions)
        {
            TokenString = tokenString;
            UserId = userId;
        }
    }
}
