// A caller of the framework, as a game other than this one would use it: the framework calls that this game never
// makes. It does the caller's part (its log plugin, its HTTP adapter, its services) and runs frames where Unity would.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using BrataRen.Framework.Http;
using BrataRen.Framework.Logger;
using BrataRen.Framework.Logger.Plugin;
using BrataRen.Framework.Services;
using BrataRen.Framework.Services.SocialNetwork.Facebook;
using BrataRen.Framework.Services.Verification;
using BrataRen.MergeDragons;
using UnityEngine;

static class Program
{
    /// <summary>The caller's own log output: each entry that its category lets through, in the formatter's form.</summary>
    class ConsolePlugin : IPlugin
    {
        public void Write(LogFormatter i_logFormatter)
        {
            if (i_logFormatter.isEnabled)
                Console.WriteLine("log: " + i_logFormatter.BuildMessage());
        }
    }

    /// <summary>The caller's HTTP: a plain POST of the JSON body.</summary>
    class HttpAdapter : IHttpAdapter
    {
        public void Post(string i_url, string i_jsonBody, Action<string> i_onSuccess, Action<string> i_onError)
        {
            try
            {
                using (var client = new HttpClient { Timeout = TimeSpan.FromSeconds(5) })
                {
                    HttpResponseMessage answer = client.PostAsync(i_url, new StringContent(i_jsonBody, Encoding.UTF8, "application/json")).Result;
                    string body = answer.Content.ReadAsStringAsync().Result;
                    if (answer.IsSuccessStatusCode)
                        i_onSuccess(body);
                    else
                        i_onError((int)answer.StatusCode + " " + body);
                }
            }
            catch (Exception e)
            {
                i_onError(e.GetBaseException().Message);
            }
        }
    }

    static void Main()
    {
        // Logging: the caller's plugin in the container, then filter rules for its categories.
        GGLogger.GetPluginContainer().AddPlugin(new ConsolePlugin());
        LogWriter shop = GGLogger.GetLogWriter("shop");
        GGLogger.SetFilterRule("shop.debug=0");
        shop.Debug("not shown: shop.debug is off");
        shop.Info("shown: info stays on");
        try
        {
            GGLogger.SetFilterRule("shop.info=maybe");
        }
        catch (Exception e)
        {
            Console.WriteLine("rule refused: " + e.Message);
        }
        GGLogger.GetLogWriter("store").Info("a category made later takes the rules that applied");

        // Stats: a callback on a key, called with the stored value after each change.
        var stats = new StatsManager();
        stats.TrackStat("merges", (key, value) => Console.WriteLine("stat: " + key + " = " + value));
        stats.Update("merges", 4);
        stats.Increment("merges", 3);

        // Receipt verification: the caller hands in its HTTP adapter; the verdict comes back parsed.
        var purchase = new Dictionary<string, string> { { "appId", "app" }, { "productId", "gems_100" }, { "receipt", "r-data" } };
        new GooglePlayVerifier(new HttpAdapter()).Verify(purchase, response =>
            Console.WriteLine("verification: " + response.status + " " + response.type + " (" + response.message + ")"));

        // Facebook scores and pictures: the Facebook service booted, the player logged in (MD_FB_USER names them).
        var fb = new FacebookAdapterService(new[] { "public_profile", "user_friends" });
        ServiceLocator.Boot(new Dictionary<Type, IProvider> { { typeof(IFacebook), fb } });
        fb.Initialize();
        fb.Login(() => { }, cancelled => Console.WriteLine("facebook: login cancelled (set MD_FB_USER)"));
        if (!fb.IsLoggedIn())
            return;
        var scores = new ScoreImplementation();
        scores.SetScore(120, () => Console.WriteLine("score: 120 posted"), () => Console.WriteLine("score: not posted"));
        scores.GetScoredFriends(fb, true, ranked =>
        {
            foreach (ScoredFBUser user in ranked)
                Console.WriteLine("ranking: " + user.Name + " " + user.Score + (user.IsSelf() ? " (you)" : ""));
        }, () => Console.WriteLine("ranking: scores not reachable"));
        fb.GetMyPicture(picture => Console.WriteLine("picture: " + picture.width + "x" + picture.height),
            () => Console.WriteLine("picture: not downloaded"));
        // The download runs as a coroutine: Unity's frames.
        PlayerLoop.RunFrames(10);
        PlayerLoop.Quit();
    }
}
