// Stand-in for Facebook's servers as the game sees them (the social graph, the app's scores, a login's access token):
// who is whose friend and each user's score for the app are kept in Facebook.json in the data folder
// ({"friends": {userId: [{"Id": id, "Name": name}]}, "scores": {userId: score}}) and read from there for every
// request; a login's token names its user.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using UnityEngine;

namespace BrataRen.Framework.Services.SocialNetwork.Facebook
{
    internal class FacebookData
    {
        public Dictionary<string, List<FBUser>> friends = new Dictionary<string, List<FBUser>>();
        public Dictionary<string, long> scores = new Dictionary<string, long>();
    }

    internal static class FacebookStore
    {
        const string k_tokenPrefix = "fbtoken-";

        static string FilePath
        {
            get { return Path.Combine(Application.persistentDataPath, "Facebook.json"); }
        }

        public static FacebookData Load()
        {
            if (!File.Exists(FilePath))
                return new FacebookData();
            return JsonConvert.DeserializeObject<FacebookData>(File.ReadAllText(FilePath)) ?? new FacebookData();
        }

        public static void Save(FacebookData data)
        {
            File.WriteAllText(FilePath, JsonConvert.SerializeObject(data, Formatting.Indented));
        }

        /// <summary>The access token a login gives the user.</summary>
        public static string TokenOf(string userId)
        {
            return k_tokenPrefix + userId;
        }

        /// <summary>The user a token was given to, as Facebook answers a server that checks it; null for no login's token.</summary>
        public static string UserOf(string token)
        {
            return token.StartsWith(k_tokenPrefix) ? token.Substring(k_tokenPrefix.Length) : null;
        }

        public static List<FBUser> FriendsOf(FacebookData data, string userId)
        {
            List<FBUser> list;
            return data.friends.TryGetValue(userId, out list) && list != null ? list : new List<FBUser>();
        }
    }
}
