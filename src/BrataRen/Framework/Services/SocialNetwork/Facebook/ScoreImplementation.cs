/*
 * Reads and writes scores for the signed-in user and friends through GetScores and SetScore
 * requests. Positive scores are cached per user id with a timestamp. A read is answered from the
 * cache while the entry is younger than the expiry; otherwise all scores are requested, the cache
 * is refreshed from the reply, and then the read is answered. Setting a score touches the cache
 * only after the request succeeds. A friend list comes either wholly from the cache or wholly from
 * the server, sorted by descending score.
 */
using System.Collections;
using System.Collections.Generic;
using Facebook.Unity;
using BrataRen.Framework.SceneAttach;
using System;
using UnityEngine;

namespace BrataRen.Framework.Services.SocialNetwork.Facebook
{
    public class ScoreImplementation
    {
        public void WarmupCache(IFacebook fb)
        {
            // Requests friend and own scores with empty callbacks so that later reads can hit the
            // cache.
            GetScoredFriends(fb, true, (res) => { }, () => { });
        }

        public void SetScore(long score, Action successCallback, Action failureCallback)
        {
            // On success the cache is updated first, then the caller's callback runs, and then the
            // Facebook service is told to update its score.
            new SetScore(score, () => {
                UpdateCache(AccessToken.CurrentAccessToken.UserId, score);
                successCallback();
                ServiceLocator.Instance.GetService<IFacebook>().UpdateFBScore();
            }, failureCallback);
        }

        public void GetMyScore(Action<long> successCallback, Action failureCallback)
        {
            ScoreCache cachedScore = GetCached(AccessToken.CurrentAccessToken.UserId);
            if (cachedScore != null)
            {
                successCallback(cachedScore.Score);
            }
            else
            {
                new GetScores((results) =>
                {
                    UpdateCachesFromDictionary(results);
                    // A user missing from the reply leads to failure. A score of 0 in the reply is
                    // still returned but is not cached, so the next call goes to the server again.
                    if (results.ContainsKey(AccessToken.CurrentAccessToken.UserId))
                    {
                        long score = results[AccessToken.CurrentAccessToken.UserId];
                        UpdateCache(AccessToken.CurrentAccessToken.UserId, score); // Update caches have it comes from the server
                        successCallback(score);
                    }
                    else
                    {
                        failureCallback();
                    }
                }, failureCallback);
            }
        }

        public void GetScore(string facebookId, Action<long> successCallback, Action failureCallback)
        {
            // Same flow as GetMyScore, but for any given user id.
            ScoreCache cachedScore = GetCached(facebookId);
            if (cachedScore != null)
            {
                successCallback(cachedScore.Score);
            }
            else
            {
                new GetScores((results) => {
                    UpdateCachesFromDictionary(results);
                    if (results.ContainsKey(facebookId))
                    {
                        long score = results[facebookId];
                        UpdateCache(facebookId, score); // Update caches have it comes from the server
                        successCallback(score);
                    }
                    else
                    {
                        failureCallback();
                    }
                }, failureCallback);
            }
        }

        public void GetScoredFriends(IFacebook fbProvider, bool includeSelf, Action<ScoredFBUser[]> successCallback, Action failureCallback)
        {
            bool canFillFromCache = true;

            FBUser[] friends = fbProvider.GetFriends();
            // A null friend list is treated as empty.
            if (friends == null) friends = new FBUser[0];

            List<ScoredFBUser> res = new List<ScoredFBUser>();

            // When requested and known, the signed-in user is appended at the end; for example, 3
            // friends become a 4-element array.
            if (includeSelf && fbProvider.GetMe() != null)
            {
                FBUser[] friendsWithUser = new FBUser[friends.Length + 1];
                for (int i = 0; i < friends.Length; i++)
                {
                    friendsWithUser[i] = friends[i];
                }
                friendsWithUser[friendsWithUser.Length - 1] = fbProvider.GetMe();
                friends = friendsWithUser;
            }

            //  Attempt to build the score list from cache data
            for (int i = 0; i < friends.Length; i++)
            {
                // The cache path needs a valid entry for every user. The first miss stops the
                // loop, and the partial list is cleared. With no users at all, an empty array is
                // returned from the cache path.
                ScoreCache cachedScore = GetCached(friends[i].Id);
                if(cachedScore != null)
                {
                    ScoredFBUser user = new ScoredFBUser();
                    user.Id = friends[i].Id;
                    user.Name = friends[i].Name;
                    user.Score = cachedScore.Score;
                    res.Add(user);
                }
                else
                {
                    canFillFromCache = false;
                    break;
                }
            }

            if (canFillFromCache)
            {
                res.Sort(new ScoreComparer());
                successCallback(res.ToArray());
            }
            else
            {
                res.Clear();

                // otherwise perform server call for scores
                new GetScores((results) => {
                    UpdateCachesFromDictionary(results);
                    // Each reply entry is matched to a user by id. Ids not in the list are
                    // skipped, and users missing from the reply are left out of the result.
                    foreach (KeyValuePair<string, long> p in results)
                    {
                        // Use the last found and add it to the list
                        string bId = p.Key;
                        long bScore = p.Value;

                        // Search and prepare user object
                        ScoredFBUser bUser = null;
                        for (int i = 0; i < friends.Length; i++)
                        {
                            if (friends[i].Id == bId)
                            {
                                bUser = new ScoredFBUser();
                                bUser.Id = friends[i].Id;
                                bUser.Name = friends[i].Name;
                                break;
                            }
                        }

                        // Update the score and add if found
                        if (bUser != null)
                        {
                            bUser.Score = bScore;
                            res.Add(bUser);
                        }
                    }
                    res.Sort(new ScoreComparer());
                    successCallback(res.ToArray());

                }, failureCallback);
            }
        }

        /// <summary>
        /// Puts higher scores first. Equal scores compare as 0, and List.Sort does not keep their
        /// original order.
        /// </summary>
        private class ScoreComparer : IComparer<ScoredFBUser>
        {
            public int Compare(ScoredFBUser x, ScoredFBUser y)
            {
                if (x.Score > y.Score)
                    return -1;
                if (y.Score > x.Score)
                    return 1;
                return 0;
            }
        }

        // Isolate all cache update calls to a single function
        private void UpdateCachesFromDictionary(Dictionary<string, long> scores)
        {
            foreach (KeyValuePair<string, long> p in scores)
            {
                // Scores of 0 or below are skipped here and are also skipped by UpdateCache.
                if (p.Value > 0)
                {
                    UpdateCache(p.Key, p.Value);
                }
            }
        }

        private void UpdateCache(string userId, long score)
        {
            if (score > 0) // only cache real scores
            {
                // An existing entry is updated in place, and its timestamp is reset.
                if (_scoreCache.ContainsKey(userId))
                {
                    _scoreCache[userId].Score = score;
                    _scoreCache[userId].Timestamp = TimeUtils.GetTime();
                }
                else
                {
                    ScoreCache c = new ScoreCache();
                    c.Score = score;
                    c.Timestamp = TimeUtils.GetTime();
                    _scoreCache.Add(userId, c);
                }
            }
        }

        private bool IsStillValid(ScoreCache cachedScore)
        {
            // For example, an entry stored at time 1000 is valid through 4599 and expired from
            // 4600, in the units of TimeUtils.GetTime.
            return (TimeUtils.GetTime() - cachedScore.Timestamp) < SCORE_CACHE_EXPIRATION_DURATION;
        }

        const long SCORE_CACHE_EXPIRATION_DURATION = 3600; // 1 hour

        private class ScoreCache
        {
            public long Score;
            public long Timestamp;
        }

        /// <summary>
        /// Keyed by user id. Entries are never removed, only overwritten; GetCached ignores expired
        /// ones.
        /// </summary>
        readonly Dictionary<string, ScoreCache> _scoreCache = new Dictionary<string, ScoreCache>();

        private ScoreCache GetCached(string userId)
        {
            ScoreCache cachedScore = null;
            if (_scoreCache.ContainsKey(userId) && IsStillValid(_scoreCache[userId]))
            {
                cachedScore = _scoreCache[userId];
            }
            return cachedScore;
        }
    }
}
