/*
 * Runs sign-in, saved games, leaderboards, achievements and logging through the same commands and
 * checks printed output, the player profile and the log file in the test folder. Several checks
 * compare the same request before sign-in, while signed in and after sign-out.
 */
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

public class ServiceTests : GameTest
{
    [Fact]
    public void FocusLossAndPauseWriteEachLoggedMessageOnce()
    {
        Run("enemy 100 4", "focus", "pause", "leave", "pause");
        string[] lines = File.ReadAllLines(Path.Combine(Folder, "LogFile.txt"));
        // Each log line is an ISO date-time stamp, then the level, then the message, separated by
        // bars. Losing focus and then pausing must not write the same messages twice.
        Assert.Single(lines, line => Regex.IsMatch(line, @"^\d{4}-\d\d-\d\dT[^|]+\|Log\|OnTriggerEnter2D: Enemy$"));
        Assert.Single(lines, line => line.EndsWith("|Log|OnTriggerExit2D: Enemy"));
        Assert.Single(lines, line => line.EndsWith("|Log|(PlayService) InitializeInstance"));
    }

    [Fact]
    public void SignInFillsTheProfileAndSignsInToFirebaseWithoutLoggingTokens()
    {
        GooglePlayGame google = Example.Google;
        // Before sign-in the id is "0" and the email and auth code are empty.
        Assert.Equal(("0", "", ""), (google.GoogleId, google.Email, google.ServerAuthCode));
        string printed = Run("signin");
        Assert.Equal(("g1024", "Player One", "player.one@example.com"), (google.GoogleId, google.UserName, google.Email));
        Assert.Contains("(Firebase) SignIn: playgames.google.com", printed);
        Assert.Contains("(Firebase) SignIn: google.com", printed);
        // The token call is logged, but its value is replaced by "<redacted>".
        Assert.Contains("(PlayService) GetIdToken - <redacted>", printed);
        Assert.DoesNotContain(google.ServerAuthCode, printed);
        Assert.DoesNotContain(google.IdToken, printed);
        Run("signout");
        Assert.False(google.IsAuthenticated());
    }

    [Fact]
    public void SavedGamesNeedSignInAndAddAMinuteEachCommit()
    {
        Assert.Contains("saved game: AuthenticationError", Run("load slot1"));
        string printed = Run("signin", "save slot1 hello", "save slot1 again", "load slot1");
        // Each save adds one minute of play time: 1, then 2. Loading reads 2 back without adding
        // any.
        Assert.Equal(new[] { "1", "2", "2" }, Regex.Matches(printed, @"Success, played (\d+) min, Saved at: ").Select(m => m.Groups[1].Value));
        Assert.Contains("saved game: AuthenticationError", Run("signout", "save slot1 again"));
    }

    [Fact]
    public void LeaderboardsKeepScoresReportedWhileSignedIn()
    {
        string printed = Run("enemy 0 4", "leaderboard");
        // A score reported while signed out fails, and the leaderboard list is not shown.
        Assert.Contains("(PlayService) ReportScore: False", printed);
        Assert.DoesNotContain("Play Games leaderboards", printed);
        printed = Run("signin", "enemy 0 4", "leaderboard");
        Assert.Contains("analytics: post_score LEADERBOARD_ID=1", printed);
        Assert.Contains("  LEADERBOARD_ID 1", printed);
        // After "default OTHER" the list shows no LEADERBOARD_ID entry.
        Assert.DoesNotContain("LEADERBOARD_ID", Run("default OTHER", "leaderboard"));
    }

    [Fact]
    public void SixthKillUnlocksTheFirstAchievementAndOpensTheNext()
    {
        Run("signin");
        for (int kill = 0; kill < 6; kill++)
        {
            Run("enemy 0 4");
        }
        string printed = Run("achievements");
        // The sixth kill fully unlocks the first achievement and leaves the second at 0.
        Assert.Contains("  ACHIEVEMENT_ID_1 100", printed);
        Assert.Contains("  ACHIEVEMENT_ID_2 0", printed);
        // Once signed out, the achievements list is not shown.
        Assert.DoesNotContain("Play Games achievements", Run("signout", "achievements"));
    }
}
