/*
 * Stand-in for the Play Games plugin (GooglePlayGames), which no registry serves. A local player
 * signs in at once, unless the environment setting PLAY_GAMES_OFFLINE is 1, when sign-in fails.
 * Achievements and scores reported while signed in are kept, and the two screens print them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
    public class PlayGamesPlatform : ISocialPlatform, ILocalUser
    {
        public static PlayGamesPlatform Instance = new PlayGamesPlatform();
        bool signedIn;
        Dictionary<string, double> achievements = new Dictionary<string, double>();
        Dictionary<string, long> scores = new Dictionary<string, long>();

        public static PlayGamesPlatform Activate()
        {
            Social.Active = Instance;
            return Instance;
        }

        public bool authenticated { get { return signedIn; } }
        public ILocalUser localUser { get { return this; } }

        public void Authenticate(Action<bool> callback)
        {
            signedIn = Environment.GetEnvironmentVariable("PLAY_GAMES_OFFLINE") != "1";
            callback(signedIn);
        }

        public void SignOut() { signedIn = false; }

        public void ReportProgress(string id, double progress, Action<bool> callback)
        {
            if (signedIn)
            {
                achievements[id] = progress;
            }
            callback(signedIn);
        }

        public void ReportScore(long score, string board, Action<bool> callback)
        {
            if (signedIn)
            {
                scores[board] = score;
            }
            callback(signedIn);
        }

        public void ShowAchievementsUI() { Show("achievements", achievements.Select(a => a.Key + " " + a.Value + "%")); }
        public void ShowLeaderboardUI() { Show("leaderboards", scores.Select(s => s.Key + " " + s.Value)); }

        void Show(string screen, IEnumerable<string> entries)
        {
            Engine.Say(screen + ": " + (signedIn ? string.Join(", ", entries.DefaultIfEmpty("none")) : "not signed in"));
        }
    }
}
