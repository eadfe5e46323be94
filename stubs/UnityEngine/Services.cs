// Stand-in for the Unity engine's services and plug-ins: Analytics, Social (game services),
// the Google Play Games plug-in and SceneManagement. Nothing leaves the machine: calls print a line.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult { Ok }

    public static class Analytics
    {
        /// <summary>Sends a named event; prints "[analytics] name key=value, ...".</summary>
        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            string data = eventData == null ? "" : string.Join(", ", eventData.Select(p => p.Key + "=" + p.Value));
            Console.Out.WriteLine(("[analytics] " + customEventName + " " + data).TrimEnd());
            return AnalyticsResult.Ok;
        }
    }
}

namespace UnityEngine.SocialPlatforms
{
    /// <summary>The player signed in to the game service.</summary>
    public interface ILocalUser
    {
        bool authenticated { get; }
        void Authenticate(Action<bool> callback);
    }

    /// <summary>The local user of the stand-in: sign-in always succeeds, at once.</summary>
    internal class LocalUser : ILocalUser
    {
        public bool authenticated { get; internal set; }

        public void Authenticate(Action<bool> callback)
        {
            authenticated = true;
            callback?.Invoke(true);
        }
    }
}

namespace UnityEngine
{
    /// <summary>
    /// The game service (achievements and leaderboards). Each report and each UI call prints one
    /// "[social] ..." line; reports succeed at once.
    /// </summary>
    public static class Social
    {
        static readonly SocialPlatforms.LocalUser user = new SocialPlatforms.LocalUser();

        public static SocialPlatforms.ILocalUser localUser => user;

        public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            Console.Out.WriteLine("[social] report progress " + achievementID + " " + progress.ToString(System.Globalization.CultureInfo.InvariantCulture));
            callback?.Invoke(true);
        }

        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            Console.Out.WriteLine("[social] report score " + board + " " + score);
            callback?.Invoke(true);
        }

        public static void ShowAchievementsUI() { Console.Out.WriteLine("[social] show achievements"); }

        public static void ShowLeaderboardUI() { Console.Out.WriteLine("[social] show leaderboards"); }
    }
}

namespace UnityEngine.SceneManagement
{
    /// <summary>Loads and unloads scenes; the game calls none of its members.</summary>
    public static class SceneManager { }
}

namespace GooglePlayGames
{
    /// <summary>The Google Play Games plug-in; here Social already is the game service.</summary>
    public class PlayGamesPlatform
    {
        static readonly PlayGamesPlatform instance = new PlayGamesPlatform();

        public static void InitializeInstance(BasicApi.PlayGamesClientConfiguration configuration) { }

        /// <summary>Makes Play Games the Social platform.</summary>
        public static PlayGamesPlatform Activate() => instance;
    }
}

namespace GooglePlayGames.BasicApi
{
    public struct PlayGamesClientConfiguration
    {
        public class Builder
        {
            public PlayGamesClientConfiguration Build() => new PlayGamesClientConfiguration();
        }
    }
}
