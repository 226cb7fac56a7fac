/*
 * Tests services outside the game: stat tracking callbacks, push-token registration after backend
 * login, receipt verification through an HTTP adapter the caller provides, and friend score
 * ranking and caching. NewDataDir gives each test a new temp data folder through MD_DATA_DIR and
 * resets the player loop. The push and friend tests boot a ServiceLocator with the providers they
 * need and read results back from the backend store or the social service's data file.
 * Verification uses ServerAdapter, which answers synchronously with a canned reply or error, so
 * each result is ready as soon as Verify returns.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using BrataRen.Framework.Http;
using BrataRen.Framework.PushNotification;
using BrataRen.Framework.Services;
using BrataRen.Framework.Services.Database;
using BrataRen.Framework.Services.GameBackend;
using BrataRen.Framework.Services.GameBackend.Persistency;
using BrataRen.Framework.Services.SocialNetwork.Facebook;
using BrataRen.Framework.Services.Verification;
using BrataRen.MergeDragons;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

public class ServicesTests
{
    static string NewDataDir()
    {
        string dir = Path.Combine(Path.GetTempPath(), "md-svc-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        System.Environment.SetEnvironmentVariable("MD_DATA_DIR", dir);
        PlayerLoop.Reset();
        return dir;
    }

    [Fact]
    public void TrackedStatCallsBackOnUpdateAndIncrement()
    {
        var stats = new StatsManager();
        var seen = new List<string>();
        // Both callbacks on one key run in the order they were added, and each update or increment
        // calls them with the new total.
        stats.TrackStat("merges", (key, value) => seen.Add(key + "=" + value));
        stats.TrackStat("merges", (key, value) => seen.Add("second " + value));

        stats.Update("merges", 4);
        stats.Increment("merges", 3);
        // An untracked stat still keeps its value, so a callback added later sees the total: 2 + 5
        // + 1 gives orders=8.
        stats.Increment("orders", 2);   // untracked: stored, nobody called
        stats.Increment("orders", 5);
        // Tracking a stat does not replay its current value; only the next change calls back.
        stats.TrackStat("orders", (key, value) => seen.Add(key + "=" + value));
        stats.Increment("orders", 1);

        Assert.Equal(new[] { "merges=4", "second 4", "merges=7", "second 7", "orders=8" }, seen);
    }

    // The push token from the platform is saved, and registered with the backend once it authenticates.

    static (IPushNotification push, IGameBackendService backend) BootPushServices()
    {
        // The context is initialized before the locator boots the data store, backend and platform
        // push providers.
        ContextInitializer.Initialize();
        ServiceLocator.Boot(new Dictionary<Type, IProvider>
        {
            { typeof(IDataStore), new MultiBackendDatabase(new PlayerPrefsDB()) },
            { typeof(IGameBackendService), new GameBackendService() },
            { typeof(IPushNotification), PushNotificationService.GetPlatformService() },
        });
        return (ServiceLocator.Instance.GetService<IPushNotification>(), ServiceLocator.Instance.GetService<IGameBackendService>());
    }

    [Fact]
    public void PushTokenIsRegisteredOnceTheBackendAuthenticates()
    {
        NewDataDir();
        var (push, backend) = BootPushServices();

        // The platform's token arrives as a message to a scene object; it is kept, but
        // registration waits until the backend is logged in.
        GameTests.Find("FirebaseInstanceIDService").SendMessage("onTokenRefresh", "token-1");

        Assert.Equal("token-1", push.GetDeviceToken());
        Assert.False(push.DidRegisterForPushNotification());
        Assert.Empty(BackendStore.Load().pushTokens);

        // Logging in registers the waiting token with the backend, and the store then lists it.
        backend.Authenticate(() => { }, ex => { });

        Assert.True(push.DidRegisterForPushNotification());
        Assert.Equal(new[] { "token-1" }, BackendStore.Load().pushTokens);
    }

    [Fact]
    public void FailedAuthenticationRegistersNothingAndTheNextTokenTriesAgain()
    {
        string dir = NewDataDir();
        // A backend file that is not JSON makes the login fail.
        File.WriteAllText(Path.Combine(dir, "GameBackend.json"), "not json");
        var (push, backend) = BootPushServices();

        GameTests.Find("FirebaseInstanceIDService").SendMessage("onTokenRefresh", "token-1");
        backend.Authenticate(() => { }, ex => { });

        Assert.False(backend.IsAuthenticated);
        Assert.False(push.DidRegisterForPushNotification());
        Assert.Equal("token-1", push.GetDeviceToken());

        // Once the backend can be reached, a new token registers: the failed wait was cleared.
        File.Delete(Path.Combine(dir, "GameBackend.json"));
        backend.Authenticate(() => { }, ex => { });
        Assert.False(push.DidRegisterForPushNotification());
        GameTests.Find("FirebaseInstanceIDService").SendMessage("onTokenRefresh", "token-2");

        Assert.True(push.DidRegisterForPushNotification());
        // Only the token sent after the successful login reaches the store.
        Assert.Equal(new[] { "token-2" }, BackendStore.Load().pushTokens);
    }

    // Receipt verification through the adapter the caller hands in.

    class ServerAdapter : IHttpAdapter
    {
        public string Url, Body, Answer, Error;

        /// <summary>
        /// Stores the URL and body for the asserts, then calls exactly one callback at once: the
        /// error if one is set, else the answer.
        /// </summary>
        public void Post(string i_url, string i_jsonBody, Action<string> i_onSuccess, Action<string> i_onError)
        {
            Url = i_url;
            Body = i_jsonBody;
            if (Error != null)
                i_onError(Error);
            else
                i_onSuccess(Answer);
        }
    }

    static VerificationResponse Verify(ServerAdapter server, Dictionary<string, string> purchase = null)
    {
        VerificationResponse response = null;
        // A null purchase becomes an empty dictionary; the response is read from the callback,
        // which the adapter has run before Verify returns.
        new GooglePlayVerifier(server).Verify(purchase ?? new Dictionary<string, string>(), r => response = r);
        return response;
    }

    [Fact]
    public void GooglePlayVerifierPostsTheReceiptAndParsesTheVerdict()
    {
        var server = new ServerAdapter { Answer = "{\"status\":\"valid\",\"message\":\"ok\"}" };
        var purchase = new Dictionary<string, string>
        {
            { "appId", "app" }, { "bundleId", "com.example" }, { "appVersion", "1.2" }, { "userId", "u1" },
            { "productId", "gems_100" }, { "receipt", "r-data" },
        };

        VerificationResponse valid = Verify(server, purchase);

        Assert.Equal("https://iap.verification.example/android", server.Url);
        JObject body = JObject.Parse(server.Body);
        Assert.Equal("app", (string)body["appId"]);
        Assert.Equal("com.example", (string)body["bundleId"]);
        Assert.Equal("1.2", (string)body["appVersion"]);
        Assert.Equal("u1", (string)body["userId"]);
        Assert.Equal("gems_100", (string)body["productId"]);
        Assert.Equal("r-data", (string)body["receipt"]);
        // A purchase without a signature is sent with an empty one.
        Assert.Equal("", (string)body["signature"]);
        Assert.Equal(VerificationStatus.VALID, valid.status);
        Assert.Equal(VerificationErrorType.NONE, valid.type);
        Assert.Equal("ok", valid.message);

        // An invalid verdict carries its error type and message from the reply.
        server.Answer = "{\"status\":\"invalid\",\"type\":\"invalid_receipt\",\"message\":\"forged\"}";
        VerificationResponse invalid = Verify(server, purchase);
        Assert.Equal(VerificationStatus.INVALID, invalid.status);
        Assert.Equal(VerificationErrorType.INVALID_RECEIPT, invalid.type);
        Assert.Equal("forged", invalid.message);
    }

    [Fact]
    public void VerificationWithoutAVerdictIsNeverValid()
    {
        var server = new ServerAdapter { Error = "timeout" };
        VerificationResponse failed = Verify(server);
        // A transport error gives ERROR with NETWORK_ERROR.
        Assert.Equal(VerificationStatus.ERROR, failed.status);
        Assert.Equal(VerificationErrorType.NETWORK_ERROR, failed.type);

        server.Error = null;
        // A reply that is not JSON counts as a server error.
        server.Answer = "<html>busy</html>";
        Assert.Equal(VerificationErrorType.SERVER_ERROR, Verify(server).type);
        Assert.Equal(VerificationStatus.ERROR, Verify(server).status);

        // JSON without a status gives ERROR with UNKNOWN, even though a type is present.
        server.Answer = "{\"type\":\"quota\"}";
        VerificationResponse noStatus = Verify(server);
        Assert.Equal(VerificationStatus.ERROR, noStatus.status);
        Assert.Equal(VerificationErrorType.UNKNOWN, noStatus.type);

        // A status that is neither valid nor invalid still gives ERROR.
        server.Answer = "{\"status\":\"1\"}";
        Assert.Equal(VerificationStatus.ERROR, Verify(server).status);
    }

    // Friends' scores through ScoreImplementation and the Facebook stand-in.

    static void WriteFacebookData(string dir, Dictionary<string, long> scores)
    {
        // Friends are listed under the user "me", and the scores map holds each ID's score,
        // including that of "me".
        var data = new
        {
            friends = new Dictionary<string, object[]>
            {
                { "me", new object[] { new { Id = "ann", Name = "Ann" }, new { Id = "bob", Name = "Bob" }, new { Id = "cy", Name = "Cy" } } },
            },
            scores,
        };
        File.WriteAllText(Path.Combine(dir, "Facebook.json"), JsonConvert.SerializeObject(data));
    }

    static IFacebook LogIn()
    {
        var fb = new FacebookAdapterService(new[] { "public_profile", "user_friends" });
        ServiceLocator.Boot(new Dictionary<Type, IProvider> { { typeof(IFacebook), fb } });
        // MD_FB_USER picks the user for initialize and login only; it is cleared in finally even
        // if login throws.
        System.Environment.SetEnvironmentVariable("MD_FB_USER", "me");
        try
        {
            fb.Initialize();
            fb.Login(() => { }, cancelled => { });
        }
        finally
        {
            System.Environment.SetEnvironmentVariable("MD_FB_USER", null);
        }
        return fb;
    }

    static long ScoreOf(ScoreImplementation scores, string id)
    {
        // -1 means no callback ran and -2 means the failure callback ran.
        long result = -1;
        scores.GetScore(id, s => result = s, () => result = -2);
        return result;
    }

    [Fact]
    public void ScoresOrderFriendsCacheOnlyPositiveScoresAndExpire()
    {
        string dir = NewDataDir();
        WriteFacebookData(dir, new Dictionary<string, long> { { "me", 5 }, { "ann", 30 }, { "bob", 0 }, { "cy", 12 } });
        IFacebook fb = LogIn();
        var scores = new ScoreImplementation();

        ScoredFBUser[] ranked = null;
        scores.GetScoredFriends(fb, true, r => ranked = r, () => { });
        // Friends and the user are ranked by score from highest to lowest: 30, 12, 5, 0.
        Assert.Equal(new[] { "ann", "cy", "me", "bob" }, Array.ConvertAll(ranked, u => u.Id));
        Assert.Equal(new long[] { 30, 12, 5, 0 }, Array.ConvertAll(ranked, u => u.Score));

        // The server's scores change: positive ones come from the cache, a zero is asked for again.
        WriteFacebookData(dir, new Dictionary<string, long> { { "me", 5 }, { "ann", 1 }, { "bob", 7 }, { "cy", 12 } });
        // Ann's positive score of 30 is served from the cache even though the data now says 1.
        Assert.Equal(30, ScoreOf(scores, "ann"));
        // Bob's zero was never cached, so his new score of 7 is fetched.
        Assert.Equal(7, ScoreOf(scores, "bob"));

        // An hour later the cached score is stale and is fetched again.
        var cache = (IDictionary)typeof(ScoreImplementation).GetField("_scoreCache", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(scores);
        foreach (object entry in cache.Values)
        {
            FieldInfo stamp = entry.GetType().GetField("Timestamp");
            // Moves every cache timestamp back 3600 s, which makes the entries stale.
            stamp.SetValue(entry, (long)stamp.GetValue(entry) - 3600);
        }
        // The stale entry is fetched again and returns the changed score of 1.
        Assert.Equal(1, ScoreOf(scores, "ann"));
    }
}
