/*
 * Drives the game through text commands and checks combat, movement, kills, death and the wall
 * against the state and printed output that follow. The base class builds a new game for each
 * test, and every Run call acts on that same game in order, so later assertions depend on the
 * commands sent before them.
 */
using Xunit;

public class CombatTests : GameTest
{
    [Fact]
    public void ComboHitsRiseAndLandAfterTheStateLength()
    {
        string printed = Run("enemy 100 4", "attack");
        Assert.Contains("sound: punchIn", printed);
        // The first press is heard at once, but its damage has not landed yet, so the enemy still
        // has its starting 100 HP.
        Assert.Equal(100, Example.InReach.currentHP);
        Run("attack", "attack", "attack", "attack", "wait 1");
        Assert.Equal(48.4, Example.InReach.currentHP, 3);
    }

    [Fact]
    public void AttackWithNoEnemyMissesAndKeepsMagicAtMax()
    {
        string printed = Run("attack");
        Assert.Contains("sound: punchOut", printed);
        // The game starts with 10 of 10 MP, and an attack that hits nothing leaves it there.
        Assert.Equal(10, Example.PlayerStatus.currentMP);
    }

    [Fact]
    public void ComboStartsOverAfterItsFirstPress()
    {
        // After a 1.3 second gap the combo is over, so this press counts as a new first hit and
        // deals 10 damage.
        Run("attack", "wait 1.3", "enemy 100 4", "attack", "wait 1");
        Assert.Equal(90, Example.InReach.currentHP, 3);
    }

    [Fact]
    public void SpecialSpendsMagicTurnsRightAndDashes()
    {
        Run("stick -1 0", "stick 0 0", "special", "wait 1", "enemy 100 4");
        Assert.Equal(-6.6, Example.Player.transform.position.x, 3);
        // The enemy is spawned after the dash and still loses 40 HP.
        Assert.Equal(60, Example.InReach.currentHP);
        string status = Run("wait 2");
        // The special uses up all 10 MP.
        Assert.Contains("x=7 y=0 facing=right HP=100/100 MP=0/10", status);
        Run("attack");
        // With MP drained, one attack brings it back to 1.
        Assert.Equal(1, Example.PlayerStatus.currentMP);
    }

    [Fact]
    public void SpecialIsRefusedDuringAnAttackOrWithoutFullMagic()
    {
        Run("attack", "special");
        // A special sent while an attack is playing is refused.
        Assert.False(Example.Player.IsAttackSpecial);
        Run("wait 1.3", "special");
        // Once the attack has ended and MP is full, the special goes through.
        Assert.True(Example.Player.IsAttackSpecial);
        Run("wait 3", "special");
        // The earlier special left MP empty, so this one is refused even after a long wait.
        Assert.False(Example.Player.IsAttackSpecial);
    }

    [Fact]
    public void StickRunsWalksTurnsAndScrolls()
    {
        Run("stick 0 0.5", "wait 1");
        Assert.Equal(0.35 * 62 / 60, Example.Player.transform.position.y, 3);
        Run("stick 0.8 0", "wait 1");
        Assert.Equal(1.44 * 62 / 60, Example.Player.transform.position.x, 3);
        Assert.Equal(0.00033 * 62 / 60, Example.Background.GetComponent<UnityEngine.Renderer>().material.GetTextureOffset("_MainTex").x, 5);
        // Even a small push to the left turns the player to face left.
        Assert.Contains("facing=left", Run("stick -0.3 0"));
        Run("stick 0 0");
        float x = Example.Player.transform.position.x;
        string stopped = Run("wait 1");
        // With the stick centred the player does not drift, and the printed status stays the same
        // from one second to the next.
        Assert.Equal(x, Example.Player.transform.position.x);
        Assert.Equal(stopped, Run("wait 1"));
    }

    [Fact]
    public void FacingDoesNotFlipDuringAnAttack()
    {
        // The stick is ignored for facing while the attack plays, and it takes effect once the
        // attack has ended.
        Assert.Contains("facing=right", Run("attack", "stick -1 0"));
        Assert.Contains("facing=left", Run("wait 1.3"));
    }

    [Fact]
    public void KillsCountOnceAndGiveExperienceScoreAndLevels()
    {
        string printed = Run("enemy 10 5", "attack", "wait 1");
        Assert.Contains("analytics: post_score LEADERBOARD_ID=0", printed);
        Assert.Contains("kills=1 level=1 XP=124 ", Run("wait 1"));
        for (int kill = 2; kill <= 30; kill++)
        {
            // Enemies with 0 HP die in the same step they are spawned, and each one adds one kill.
            string status = Run("enemy 0 1", "wait 0");
            // Kills set the level: 1 below 5 kills, 2 below 10, 3 below 30, and 4 from 30 on. For
            // example, kill 9 gives level 2. XP stays at 124.
            Assert.Contains($"kills={kill} level={(kill < 5 ? 1 : kill < 10 ? 2 : kill < 30 ? 3 : 4)} XP=124 ", status);
        }
    }

    [Fact]
    public void DeathShowsGameOverOnceAndReloadsTheSceneKeepingLevelController()
    {
        Run("hurt 30");
        Assert.Equal(0.7f, Example.Player.healthBar.GetCurrentFraction);
        // Over five seconds HP comes back from 70 to 71.
        Assert.Contains("HP=71/100", Run("wait 5"));
        string printed = Run("hurt 80", "hurt 10", "wait 0.5");
        // The second hit lands while the player is already down, but "Game Over!" still appears
        // only once.
        Assert.Single(System.Text.RegularExpressions.Regex.Matches(printed, "Game Over!"));
        Assert.True(UnityEngine.Time.timeScale < 1);
        Assert.True(Example.Player.PlayerAnimator.GetBool("Down"));
        LevelController level = LevelController.instance;
        // The reload brings back the starting status.
        Assert.Contains("x=0 y=0 facing=right HP=100/100 MP=10/10 enemy=- kills=0", Run("wait 5"));
        Assert.Equal(1, UnityEngine.Time.timeScale);
        // Both the LevelController taken before the reload and the current instance are non-null
        // afterwards.
        Assert.True(level != null && LevelController.instance != null);
    }

    [Fact]
    public void GateRemovesEnemiesAndWallDamageEndsTheGame()
    {
        Assert.Contains("Wall: Enemy", Run("enemy 100 4", "gate", "wait 0.1"));
        Assert.True(Example.Newest != null);
        // The enemy is gone only after the second 0.1 second step.
        Assert.Contains("enemy=-", Run("wait 0.1"));
        // A 300 point wall hit leaves 700, which is 0.7 of a full wall.
        Assert.Contains("wall=700", Run("wall 300"));
        Assert.Equal(0.7f, Example.GameUI.WallHealthBar.GetCurrentFraction);
        string printed = Run("wall 800");
        Assert.Contains("wall=-100", printed);
        Assert.Contains("text: Game Over!", printed);
    }
}
