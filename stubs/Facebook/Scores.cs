// Stand-in for the Facebook Graph API's app scores (SetScore posts the player's score, GetScores reads the scores of
// the player and their friends): the scores are those of the Facebook stand-in's data (FacebookStore). Both need a
// logged-in player and answer at once, inside the constructor.
using System;
using System.Collections.Generic;
using AccessToken = global::Facebook.Unity.AccessToken;

namespace BrataRen.Framework.Services.SocialNetwork.Facebook
{
    public class SetScore
    {
        public SetScore(long score, Action successCallback, Action failureCallback)
        {
            if (AccessToken.CurrentAccessToken == null)
            {
                failureCallback();
                return;
            }
            FacebookData data = FacebookStore.Load();
            data.scores[AccessToken.CurrentAccessToken.UserId] = score;
            FacebookStore.Save(data);
            successCallback();
        }
    }

    /// <summary>Answers with the score of the player and of each friend who has one, by user id.</summary>
    public class GetScores
    {
        public GetScores(Action<Dictionary<string, long>> successCallback, Action failureCallback)
        {
            if (AccessToken.CurrentAccessToken == null)
            {
                failureCallback();
                return;
            }
            FacebookData data = FacebookStore.Load();
            string me = AccessToken.CurrentAccessToken.UserId;
            var results = new Dictionary<string, long>();
            long score;
            if (data.scores.TryGetValue(me, out score))
                results[me] = score;
            foreach (FBUser friend in FacebookStore.FriendsOf(data, me))
            {
                if (data.scores.TryGetValue(friend.Id, out score))
                    results[friend.Id] = score;
            }
            successCallback(results);
        }
    }
}
