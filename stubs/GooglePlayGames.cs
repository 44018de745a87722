// A plain stand-in for the Google Play Games plug-in and its service: sign-in on the device's
// account, saved games, leaderboards and achievements, kept in memory. Its UI calls print what the
// screen would show.
using System;
using System.Collections.Generic;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
    public class PlayGamesLocalUser : ILocalUser
    {
        public PlayGamesLocalUser(string id, string userName, string email)
        {
            this.id = id;
            this.userName = userName;
            Email = email;
        }

        public bool authenticated { get; internal set; }
        public string id { get; }
        public string userName { get; }
        public string Email { get; }
    }

    public class PlayGamesPlatform : ISocialPlatform, ISavedGameClient
    {
        public static bool DebugLogEnabled;

        // The device, a setting of this stand-in: its account (null when it has none), the
        // player's consent to sign in and what the service keeps for the player.
        public static PlayGamesPlatform Instance = new PlayGamesPlatform(null);

        readonly PlayGamesLocalUser account;
        bool consent;
        string authCode, idToken, defaultLeaderboard;
        readonly Dictionary<string, SavedGameMetadata> games = new Dictionary<string, SavedGameMetadata>();
        readonly Dictionary<string, long> scores = new Dictionary<string, long>();
        readonly Dictionary<string, double> achievements = new Dictionary<string, double>();

        public PlayGamesPlatform(PlayGamesLocalUser account)
        {
            this.account = account;
        }

        // The configuration asks for the auth code, the id token and the e-mail, which this
        // stand-in always gives.
        public static void InitializeInstance(PlayGamesClientConfiguration configuration)
        {
        }

        public static PlayGamesPlatform Activate()
        {
            Social.Active = Instance;
            return Instance;
        }

        public ILocalUser localUser => account ?? new PlayGamesLocalUser(string.Empty, string.Empty, string.Empty);

        public ISavedGameClient SavedGame => this;

        // A silent sign-in succeeds only after the player has consented in a sign-in with UI.
        public void Authenticate(Action<bool, string> callback, bool silent)
        {
            if (account == null || silent && !consent)
            {
                callback(false, account == null ? "No account on this device" : "Sign-in required");
                return;
            }
            consent = true;
            account.authenticated = true;
            authCode = Guid.NewGuid().ToString("N");
            idToken = Guid.NewGuid().ToString("N");
            callback(true, "Signed in");
        }

        public void SignOut()
        {
            consent = false;
            authCode = idToken = null;
            if (account != null)
            {
                account.authenticated = false;
            }
        }

        public string GetServerAuthCode()
        {
            return authCode;
        }

        public string GetIdToken()
        {
            return idToken;
        }

        public string GetUserDisplayName()
        {
            return localUser.authenticated ? account.userName : string.Empty;
        }

        /// <summary>
        /// The data source and conflict strategy are ignored here, since only one copy of each file
        /// is kept; the plug-in resolves conflicting copies by the strategy.
        /// </summary>
        public void OpenWithAutomaticConflictResolution(string filename, DataSource source, ConflictResolutionStrategy resolutionStrategy, Action<SavedGameRequestStatus, ISavedGameMetadata> callback)
        {
            if (!localUser.authenticated)
            {
                callback(SavedGameRequestStatus.AuthenticationError, null);
                return;
            }
            games.TryGetValue(filename, out SavedGameMetadata game);
            callback(SavedGameRequestStatus.Success, game ?? new SavedGameMetadata { Filename = filename, Description = string.Empty });
        }

        public void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate updateForMetadata, byte[] updatedBinaryData, Action<SavedGameRequestStatus, ISavedGameMetadata> callback)
        {
            if (!localUser.authenticated)
            {
                callback(SavedGameRequestStatus.AuthenticationError, null);
                return;
            }
            SavedGameMetadata game = (SavedGameMetadata)metadata;
            games[game.Filename] = new SavedGameMetadata
            {
                Filename = game.Filename,
                TotalTimePlayed = updateForMetadata.playedTime ?? game.TotalTimePlayed,
                Description = updateForMetadata.description ?? game.Description,
                Data = updatedBinaryData
            };
            callback(SavedGameRequestStatus.Success, games[game.Filename]);
        }

        // Keeps each leaderboard's best score.
        public void ReportScore(long score, string board, Action<bool> callback)
        {
            if (localUser.authenticated)
            {
                scores[board] = scores.TryGetValue(board, out long best) ? Math.Max(best, score) : score;
            }
            callback(localUser.authenticated);
        }

        // Progress 100 unlocks the achievement; it never goes back.
        public void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            if (localUser.authenticated)
            {
                achievements[achievementID] = achievements.TryGetValue(achievementID, out double kept) ? Math.Max(kept, progress) : progress;
            }
            callback(localUser.authenticated);
        }

        public void SetDefaultLeaderboardForUI(string leaderboardId)
        {
            defaultLeaderboard = leaderboardId;
        }

        public void ShowLeaderboardUI()
        {
            ShowLeaderboardUI(defaultLeaderboard);
        }

        // Null shows every leaderboard.
        public void ShowLeaderboardUI(string leaderboardId)
        {
            Show("leaderboards", scores, leaderboardId);
        }

        public void ShowAchievementsUI()
        {
            Show("achievements", achievements, null);
        }

        static void Show<T>(string screen, Dictionary<string, T> entries, string only)
        {
            Console.WriteLine("Play Games " + screen + ":");
            foreach (KeyValuePair<string, T> entry in entries)
            {
                if (only == null || entry.Key == only)
                {
                    Console.WriteLine("  " + entry.Key + " " + entry.Value);
                }
            }
        }
    }
}

namespace GooglePlayGames.BasicApi
{
    /// <summary>
    /// Only one of the plug-in's data sources.
    /// </summary>
    public enum DataSource
    {
        ReadCacheOrNetwork
    }

    public class PlayGamesClientConfiguration
    {
        /// <summary>
        /// These builder calls record nothing here; in the plug-in they set what the built
        /// configuration requests.
        /// </summary>
        public class Builder
        {
            public Builder RequestServerAuthCode(bool forceRefresh)
            {
                return this;
            }

            public Builder RequestIdToken()
            {
                return this;
            }

            public Builder AddOauthScope(string scope)
            {
                return this;
            }

            public PlayGamesClientConfiguration Build()
            {
                return new PlayGamesClientConfiguration();
            }
        }
    }
}

namespace GooglePlayGames.BasicApi.SavedGame
{
    /// <summary>
    /// Fewer statuses than the plug-in's, which also reports timeout, internal and bad-input
    /// errors.
    /// </summary>
    public enum SavedGameRequestStatus
    {
        Success,
        AuthenticationError
    }

    /// <summary>
    /// Only one of the plug-in's resolution strategies.
    /// </summary>
    public enum ConflictResolutionStrategy
    {
        UseLongestPlaytime
    }

    public interface ISavedGameMetadata
    {
        TimeSpan TotalTimePlayed { get; }
        string Description { get; }
    }

    public interface ISavedGameClient
    {
        void OpenWithAutomaticConflictResolution(string filename, DataSource source, ConflictResolutionStrategy resolutionStrategy, Action<SavedGameRequestStatus, ISavedGameMetadata> callback);
        void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate updateForMetadata, byte[] updatedBinaryData, Action<SavedGameRequestStatus, ISavedGameMetadata> callback);
    }

    class SavedGameMetadata : ISavedGameMetadata
    {
        public string Filename;
        public byte[] Data;
        public TimeSpan TotalTimePlayed { get; set; }
        public string Description { get; set; }
    }

    public struct SavedGameMetadataUpdate
    {
        internal TimeSpan? playedTime;
        internal string description;

        public class Builder
        {
            SavedGameMetadataUpdate update;

            public Builder WithUpdatedPlayedTime(TimeSpan newPlayedTime)
            {
                update.playedTime = newPlayedTime;
                return this;
            }

            public Builder WithUpdatedDescription(string description)
            {
                update.description = description;
                return this;
            }

            public SavedGameMetadataUpdate Build()
            {
                return update;
            }
        }
    }
}
