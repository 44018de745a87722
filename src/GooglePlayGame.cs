/*
 * Wraps the Google Play Games plugin, with Start configuring the client to request a server auth
 * code, an ID token and the profile and email scopes, then activating the platform. SignIn starts
 * authentication, and AuthenticateCallback copies the player's codes and profile into the public
 * fields and passes the codes to FirebaseObject, or resets the fields to empty with the "0" id.
 * Saved-game, score, achievement and UI calls first check IsAuthenticated, which refreshes the
 * same fields and sends the codes to FirebaseObject again.
 */
using System;
using UnityEngine;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;
using Firebase.Analytics;

public class GooglePlayGame : MonoBehaviour
{

    public string ServerAuthCode;
    public string IdToken;
    public string Email;
    public string GoogleId;
    public string UserName;
    public string DisplayName;

    /// <summary>
    /// SignIn checks this flag to skip re-authentication. Only a successful callback sets it, and
    /// SignOut, a failed callback or IsAuthenticated finding no authenticated user clear it.
    /// </summary>
    bool IsLogged;
    /// <summary>
    /// GoogleId takes this value whenever sign-in fails or throws.
    /// </summary>
    private string _advId = "0";
    private void InitConfig()
    {
        IsLogged = false;

        Debug.Log("(PlayService) InitializeInstance");
        // Passing false means an existing server auth code is not force-refreshed.
        PlayGamesClientConfiguration config = new PlayGamesClientConfiguration
        .Builder().RequestServerAuthCode(false /* Don't force refresh */)
        .RequestIdToken()
        .AddOauthScope("profile")
        .AddOauthScope("email")
        .Build();

        PlayGamesPlatform.DebugLogEnabled = true;
        PlayGamesPlatform.InitializeInstance(config);
        PlayGamesPlatform.Activate();
    }
    void Start()
    {
       InitConfig();
    }

    public void SignOut()
    {
        Debug.Log("(PlayService) SignOut");
        PlayGamesPlatform.Instance.SignOut();
        IsLogged = false;
    }

    /// <summary>
    /// Returns only "&lt;empty&gt;" or "&lt;redacted&gt;", so the logs show whether a code is
    /// present without printing it.
    /// </summary>
    private static string Redact(string secret)
    {
        return string.IsNullOrEmpty(secret) ? "<empty>" : "<redacted>";
    }

    private void AuthenticateCallback(bool success, string message)
    {
        // Any exception while reading the profile lands in the catch, which resets the fields
        // exactly as a failed sign-in does. The finally block then logs the resulting values in
        // every case.
        try
        {
            Debug.Log($"(PlayService) Authenticate: {success} - Menssage: {message}");
            if (success)
            {
                ServerAuthCode = PlayGamesPlatform.Instance.GetServerAuthCode();
                IdToken = PlayGamesPlatform.Instance.GetIdToken();
                // If this cast fails, the catch below handles it.
                Email = ((PlayGamesLocalUser)Social.localUser).Email;
                GoogleId = Social.localUser.id;
                UserName = Social.localUser.userName;
                DisplayName = PlayGamesPlatform.Instance.GetUserDisplayName();
                IsLogged = true;

                // Both codes are sent only after every field is filled.
                FirebaseObject.Instance.FirebaseAuthGame(ServerAuthCode);
                FirebaseObject.Instance.FirebaseAuthPlus(IdToken, ServerAuthCode);
            }
            else
            {
                GoogleId = _advId;
                ServerAuthCode = string.Empty;
                IdToken = string.Empty;
                Email = string.Empty;
                UserName = string.Empty;
                DisplayName = string.Empty;
                IsLogged = false;
            }
        }
        catch (Exception ex)
        {
            GoogleId = _advId;
            ServerAuthCode = string.Empty;
            IdToken = string.Empty;
            Email = string.Empty;
            UserName = string.Empty;
            DisplayName = string.Empty;
            IsLogged = false;

            Debug.Log($"(PlayService) Authenticate - Exception: {ex.Message}");
        }
        finally
        {
            Debug.Log($"(PlayService) GetServerAuthCode - {Redact(ServerAuthCode)}");
            Debug.Log($"(PlayService) GetIdToken - {Redact(IdToken)}");
            Debug.Log($"(PlayService) Email - {Email}");
            Debug.Log($"(PlayService) GoogleId - {GoogleId}");
            Debug.Log($"(PlayService) UserName - {UserName}");
            Debug.Log($"(PlayService) UserName - {DisplayName}");
        }

    }

    public void SignIn(bool silent = false)
    {
        // After a successful callback, later calls only log. The silent flag goes straight to
        // Authenticate, so true asks for sign-in without showing UI.
        if (IsLogged)
        {
            Debug.Log("(PlayService) SignIn IsLogged");
        }
        else
        {
            Debug.Log("(PlayService) SignIn");
            PlayGamesPlatform.Instance.Authenticate(AuthenticateCallback, silent);
        }
    }

    public void ReadSavedGame(string filename, Action<SavedGameRequestStatus, ISavedGameMetadata> callback)
    {
        // The open below is issued as soon as SignIn returns, not from the authentication
        // callback.
        if (!IsAuthenticated())
        {
            SignIn(true);
        }

        ISavedGameClient savedGameClient = PlayGamesPlatform.Instance.SavedGame;
        // Reads from the cache or the network and, on a conflict, keeps the version with the
        // longest playtime. The callback receives the status and the metadata that WriteSavedGame
        // takes.
        savedGameClient.OpenWithAutomaticConflictResolution(filename, DataSource.ReadCacheOrNetwork, ConflictResolutionStrategy.UseLongestPlaytime, callback);

    }

    public void WriteSavedGame(ISavedGameMetadata game, byte[] savedData, Action<SavedGameRequestStatus, ISavedGameMetadata> callback)
    {
        if (!IsAuthenticated())
        {
            SignIn(true);
        }

        // Each write adds one minute to the stored played time, so 30 minutes becomes 31, and
        // stamps the description with the local time.
        SavedGameMetadataUpdate.Builder builder = new SavedGameMetadataUpdate.Builder().WithUpdatedPlayedTime(TimeSpan.FromMinutes(game.TotalTimePlayed.TotalMinutes + 1)).WithUpdatedDescription("Saved at: " + System.DateTime.Now);

        SavedGameMetadataUpdate updatedMetadata = builder.Build();

        ISavedGameClient savedGameClient = PlayGamesPlatform.Instance.SavedGame;
        savedGameClient.CommitUpdate(game, updatedMetadata, savedData, callback);
    }

    public bool IsAuthenticated()
    {
        try
        {
            // Each cached field is overwritten only when it differs from the platform's value.
            // FirebaseObject is called again on every successful check, not just once.
            if (PlayGamesPlatform.Instance.localUser.authenticated)
            {
                if (ServerAuthCode != PlayGamesPlatform.Instance.GetServerAuthCode())
                {
                    ServerAuthCode = PlayGamesPlatform.Instance.GetServerAuthCode();
                }

                if (IdToken != PlayGamesPlatform.Instance.GetIdToken())
                {
                    IdToken = PlayGamesPlatform.Instance.GetIdToken();
                }

                if (Email != ((PlayGamesLocalUser)Social.localUser).Email)
                {
                    Email = ((PlayGamesLocalUser)Social.localUser).Email;
                }

                if (GoogleId != Social.localUser.id)
                {
                    GoogleId = Social.localUser.id;
                }

                if (UserName != Social.localUser.userName)
                {
                    UserName = Social.localUser.userName;
                }

                if (DisplayName != PlayGamesPlatform.Instance.GetUserDisplayName())
                {
                    DisplayName = PlayGamesPlatform.Instance.GetUserDisplayName();
                }

                Debug.Log($"(PlayService) GetServerAuthCode - {Redact(ServerAuthCode)}");
                Debug.Log($"(PlayService) GetIdToken - {Redact(IdToken)}");
                Debug.Log($"(PlayService) Email - {Email}");
                Debug.Log($"(PlayService) GoogleId - {GoogleId}");
                Debug.Log($"(PlayService) UserName - {UserName}");
                Debug.Log($"(PlayService) UserName - {DisplayName}");

                FirebaseObject.Instance.FirebaseAuthGame(ServerAuthCode);
                FirebaseObject.Instance.FirebaseAuthPlus(IdToken, ServerAuthCode);

                return true;
            }
            else
            {
                IsLogged = false;
                return false;
            }
        }
        catch (Exception ex)
        {
            Debug.Log($"(PlayService) IsAuthenticated - Exception: {ex.Message}");
            // If the platform throws, the last known IsLogged value answers instead.
            return IsLogged;
        }
    }

    public void ReportScore(string leaderboardId, long score, Action<bool> onReportScore = null)
    {
        if (!IsAuthenticated())
        {
            SignIn(true);
        }

        // The analytics event is logged even when IsAuthenticated returned false.
        FirebaseObject.Instance.LogEvent(FirebaseAnalytics.EventPostScore, leaderboardId, score);

        Debug.Log($"(PlayService) ReportScore: {leaderboardId} Score: {score}");
        // The optional callback receives the platform's success flag, and a null callback is
        // skipped.
        PlayGamesPlatform.Instance.ReportScore(score, leaderboardId, (success) =>
        {
            Debug.Log($"(PlayService) ReportScore: {success}");
            onReportScore?.Invoke(success);
        });
    }

    public void ReportProgressAchievements(string achievementID, int progress, Action<bool> onIncrementAchievement = null)
    {
        if (!IsAuthenticated())
        {
            SignIn(true);
        }

        // Progress is logged under the same post-score event name, with the achievement id in the
        // leaderboard id's place.
        FirebaseObject.Instance.LogEvent(FirebaseAnalytics.EventPostScore, achievementID, progress);

        Debug.Log($"(PlayService) ReportProgressAchievements: {achievementID} Score: {progress}");
        PlayGamesPlatform.Instance.ReportProgress(achievementID, progress, (success) =>
        {
            Debug.Log($"(PlayService) ReportProgressAchievements: {success}");
            onIncrementAchievement?.Invoke(success);
        });
    }

    /// <summary>
    /// Nothing happens when IsAuthenticated is false, and unlike the report calls, no sign-in is
    /// attempted.
    /// </summary>
    public void SetDefaultLeaderboardForUI(string leaderboardId)
    {
        if (IsAuthenticated())
        {
            PlayGamesPlatform.Instance.SetDefaultLeaderboardForUI(leaderboardId);
        }
    }

    public void ShowLeadboards(string leaderboardId = null)
    {
        if (IsAuthenticated())
        {
            // A null id opens the list of all leaderboards, otherwise just the given board.
            if (leaderboardId != null)
            {
                PlayGamesPlatform.Instance.ShowLeaderboardUI(leaderboardId);
            }
            else
            {
                PlayGamesPlatform.Instance.ShowLeaderboardUI();
            }
        }
    }

    public void ShowAchievements()
    {
        if (IsAuthenticated())
        {
            PlayGamesPlatform.Instance.ShowAchievementsUI();

        }

    }

}
