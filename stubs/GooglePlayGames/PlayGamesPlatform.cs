/*
 * Stand-in for Google Play Games (GooglePlayGames): no sign-in service. Activate makes it Social.Active; sign-in answers
 * from a host setting (signed in by default); scores and achievements are accepted while signed in (an achievement
 * unless a host setting refuses it) and recorded, with the UI calls, so that a run can see them. Only what src/ and the
 * host call.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
    public class PlayGamesPlatform : ISocialPlatform, ILocalUser
    {
        /// <summary>Host only: what sign-in answers.</summary>
        public static bool signInAnswer = true;

        /// <summary>Host only: what an achievement report answers while signed in.</summary>
        public static bool progressAnswer = true;

        static PlayGamesPlatform instance;

        /// <summary>Every call the game made, in order, e.g. "ReportScore LEADERBOARD_ID 12".</summary>
        public readonly List<string> Calls = new List<string>();

        public static PlayGamesPlatform Instance { get { return instance ?? (instance = new PlayGamesPlatform()); } }

        public static PlayGamesPlatform Activate()
        {
            Social.Active = Instance;
            return Instance;
        }

        public ILocalUser localUser { get { return this; } }
        bool authenticated;

        public void Authenticate(Action<bool> callback)
        {
            authenticated = signInAnswer;
            Calls.Add("Authenticate " + authenticated);
            callback(authenticated);
        }

        public void ReportScore(long score, string board, Action<bool> callback)
        {
            Calls.Add("ReportScore " + board + " " + score);
            if (callback != null) callback(authenticated);
        }

        public void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            Calls.Add("ReportProgress " + achievementID + " " + progress);
            if (callback != null) callback(authenticated && progressAnswer);
        }

        public void ShowAchievementsUI() { Calls.Add("ShowAchievementsUI"); }
        public void ShowLeaderboardUI(string leaderboardId) { Calls.Add("ShowLeaderboardUI " + leaderboardId); }

        internal static void Reset()
        {
            instance = null;
            signInAnswer = true;
            progressAnswer = true;
        }
    }
}
