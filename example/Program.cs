// The engine's part for the game: builds scene 0 from the game's own classes, runs the frame loop
// of the Unity stand-in and turns typed commands into touches, button presses and the messages
// that the engine would send.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using GooglePlayGames;
using GooglePlayGames.BasicApi.SavedGame;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// BuildScene fills these static fields, Command reads them and replaces InReach and Newest, and
/// Status reads them all, so Command and Status need NewGame to have run first.
/// </summary>
public static class Example
{
    // What the commands and the status line reach in the scene now loaded.
    public static PlayerController Player;
    /// <summary>
    /// Newest is the last enemy made by the enemy command and is kept after leave, so gate can
    /// still send it to the Gate; InReach is cleared by leave and shows as "-" in the status line.
    /// </summary>
    public static StatusController PlayerStatus, Newest, InReach;
    public static GameUIController GameUI;
    public static GooglePlayGame Google;
    public static EnemyCreate EnemyCreate;
    public static Joystick Joystick;
    public static GameObject Gate, Background;

    // Each command with how many words it takes after its name; the first set takes numbers.
    static readonly string[] NumberCommands = { "stick", "enemy", "hurt", "wall", "wait" };
    /// <summary>
    /// A count is the least number of words after the name. Fewer words give the usage line and
    /// extra ones are ignored, except that leaderboard reads one optional id. The split keeps at
    /// most three words, so the text of save keeps its spaces.
    /// </summary>
    static readonly Dictionary<string, int> Commands = new Dictionary<string, int>
    {
        ["stick"] = 2, ["enemy"] = 2, ["hurt"] = 1, ["wall"] = 1, ["wait"] = 1, ["save"] = 2, ["load"] = 1, ["default"] = 1,
        ["attack"] = 0, ["special"] = 0, ["leave"] = 0, ["gate"] = 0, ["focus"] = 0, ["pause"] = 0, ["signin"] = 0,
        ["signout"] = 0, ["leaderboard"] = 0, ["achievements"] = 0
    };

    /// <summary>
    /// Runs until standard input ends, when ReadLine gives null, and prints one status or usage
    /// line per command; the working directory is the game's data folder.
    /// </summary>
    static void Main()
    {
        NewGame(Directory.GetCurrentDirectory());
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            Console.WriteLine(Command(line));
        }
    }

    // A fresh device with a Play Games account, and scene 0 after its first frame, so that every
    // Start has run.
    public static void NewGame(string dataPath)
    {
        // Reset removes even kept objects first, so a FirebaseObject Instance from an earlier game
        // compares equal to null, and the new copy's Awake keeps itself instead of destroying
        // itself.
        Engine.Reset();
        Application.persistentDataPath = dataPath;
        // Set before the scene is built, so the game's scripts find a device with this account
        // instead of the default one with none.
        PlayGamesPlatform.Instance = new PlayGamesPlatform(new PlayGamesLocalUser("g1024", "Player One", "player.one@example.com"));
        // BuildScene builds scene 0, whether through LoadScene here or through a LoadSceneAsync(0)
        // carried out at the end of a later frame.
        Engine.Scenes[0] = BuildScene;
        Engine.LoadScene(0);
        Engine.Frame();
    }

    /// <summary>
    /// AddComponent sends Awake and OnEnable at once, before the fields below are set, so these
    /// references are in place only from Start on, which the next Engine.Frame runs.
    /// </summary>
    public static void BuildScene()
    {
        new GameObject("Logger").AddComponent<LoggerController>();
        new GameObject("Level").AddComponent<LevelController>();
        new GameObject("Firebase").AddComponent<FirebaseObject>();
        Google = new GameObject("Google") { tag = "Google" }.AddComponent<GooglePlayGame>();
        EnemyCreate = new GameObject("EnemyCreate") { tag = "EnemyCreate" }.AddComponent<EnemyCreate>();
        Gate = new GameObject("Gate");
        Gate.AddComponent<GateController>();
        Background = new GameObject("Background");
        Background.AddComponent<Renderer>();
        Background.AddComponent<MoveOffSetController>();

        GameObject ui = new GameObject("UI");
        // The same TextMoveFade also serves as the player's game-over text.
        TextMoveFade textMove = ui.AddComponent<TextMoveFade>();
        textMove.text = new GameObject("Text").AddComponent<Text>();
        GameUI = ui.AddComponent<GameUIController>();
        GameUI.WallHealthBar = new GameObject("WallHealthBar").AddComponent<SimpleHealthBar>();

        GameObject player = new GameObject("Player") { tag = "Player" };
        PlayerStatus = player.AddComponent<StatusController>();
        PlayerStatus.gameOverText = textMove;
        player.AddComponent<AudioSource>();
        Player = player.AddComponent<PlayerController>();
        Player.healthBar = new GameObject("HealthBar").AddComponent<SimpleHealthBar>();
        Player.powerBar = new GameObject("PowerBar").AddComponent<SimpleHealthBar>();
        Player.punchInSound = new AudioClip { name = "punchIn" };
        Player.punchOutSound = new AudioClip { name = "punchOut" };
        Player.chidoriSound = new AudioClip { name = "chidori" };
        Player.timeManager = new GameObject("TimeManager").AddComponent<TimeManager>();
        Player.PlayerAnimator = player.AddComponent<Animator>();
        // Every animator state that the player's script asks about lasts half a second.
        Player.PlayerAnimator.stateLength = 0.5f;
        Player.buttonAttack = new GameObject("Attack").AddComponent<Button>();
        Player.buttonSpecial = new GameObject("Special").AddComponent<Button>();
        Player.JoystickTouch = Joystick = new GameObject("Joystick").AddComponent<Joystick>();
    }

    // Carries out one command line and one frame, and gives the status line; a line that it
    // cannot read gives the usage line and changes nothing.
    public static string Command(string line)
    {
        // The split keeps at most three words and drops empty ones: "save slot hello world" gives
        // save, slot and "hello world".
        string[] words = line.Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
        float[] numbers = new float[2];
        // Numbers are parsed only for the first set and only after the count check, so Take(count)
        // sees exactly count words, and word i goes into numbers[i]. "stick 1 2 3" gives the usage
        // line, because its third word is "2 3".
        if (words.Length == 0 || !Commands.TryGetValue(words[0], out int count) || words.Length <= count
            || NumberCommands.Contains(words[0]) && !words.Skip(1).Take(count).Select((word, i) => float.TryParse(word, NumberStyles.Float, CultureInfo.InvariantCulture, out numbers[i])).All(read => read))
        {
            // No frame runs on this path, so a bad line leaves time where it was.
            return "usage: stick H V | attack | special | enemy HP SPIRIT | leave | gate | hurt N | wall N | wait S | focus | pause | signin | signout | save NAME TEXT | load NAME | default ID | leaderboard [ID] | achievements";
        }
        switch (words[0])
        {
            case "stick":
                Joystick.Horizontal = numbers[0];
                Joystick.Vertical = numbers[1];
                break;
            case "attack":
                Player.buttonAttack.onClick.Invoke();
                break;
            case "special":
                Player.buttonSpecial.onClick.Invoke();
                break;
            case "enemy":
                GameObject enemy = new GameObject("Enemy") { tag = "Enemy" };
                Newest = InReach = enemy.AddComponent<StatusController>();
                InReach.MaxHP = InReach.currentHP = numbers[0];
                // The spirit is cut to a whole number: "enemy 50 2.9" gives 50 HP and spirit 2.
                InReach.spirit = (int)numbers[1];
                // As for a trigger entered, every enabled script of the player gets the enemy's
                // new Collider2D. Earlier enemies stay in the scene, and only this one is tracked.
                Player.gameObject.SendMessage("OnTriggerEnter2D", enemy.AddComponent<Collider2D>());
                break;
            case "leave":
                // Does nothing when no enemy is in reach, or when that enemy was destroyed, since
                // a destroyed object equals null.
                if (InReach != null)
                {
                    Player.gameObject.SendMessage("OnTriggerExit2D", InReach.GetComponent<Collider2D>());
                    InReach = null;
                }
                break;
            case "gate":
                // Reaches the newest enemy even after leave, unless it was destroyed.
                if (Newest != null)
                {
                    Gate.SendMessage("OnCollisionEnter2D", new Collision2D { gameObject = Newest.gameObject });
                }
                break;
            case "hurt":
                Player.GiveDamage(numbers[0]);
                break;
            case "wall":
                GameUI.GiveDamage(numbers[0]);
                break;
            case "wait":
                // Runs seconds/FrameTime frames, rounded: "wait 1" runs 60, and the frame below
                // makes 61.
                Engine.Run(numbers[0]);
                break;
            case "focus":
                Engine.Broadcast("OnApplicationFocus", false);
                break;
            case "pause":
                Engine.Broadcast("OnApplicationPause", true);
                break;
            case "signin":
                Google.SignIn();
                break;
            case "signout":
                Google.SignOut();
                break;
            case "save":
                byte[] data = Encoding.UTF8.GetBytes(words[2]);
                // The file is opened first and written only on success; a failed open prints its
                // status and writes nothing.
                Google.ReadSavedGame(words[1], (status, game) =>
                {
                    if (status == SavedGameRequestStatus.Success)
                    {
                        Google.WriteSavedGame(game, data, PrintSavedGame);
                    }
                    else
                    {
                        PrintSavedGame(status, game);
                    }
                });
                break;
            case "load":
                Google.ReadSavedGame(words[1], PrintSavedGame);
                break;
            case "default":
                Google.SetDefaultLeaderboardForUI(words[1]);
                break;
            case "leaderboard":
                Google.ShowLeadboards(words.Length > 1 ? words[1] : null);
                break;
            case "achievements":
                Google.ShowAchievements();
                break;
        }
        // Every accepted command, even one that changed nothing, is followed by one frame before
        // the status line.
        Engine.Frame();
        return Status();
    }

    /// <summary>
    /// A null game prints only the status; the minutes played come from TotalTimePlayed.
    /// </summary>
    static void PrintSavedGame(SavedGameRequestStatus status, ISavedGameMetadata game)
    {
        Console.WriteLine(game == null ? "saved game: " + status : $"saved game: {status}, played {game.TotalTimePlayed.TotalMinutes} min, {game.Description}");
    }

    public static string Status()
    {
        Transform player = Player.transform;
        // Facing is left only when the yaw is exactly 180. Quaternion.Euler keeps the yaw in 0 to
        // 360, so a turn to -180 also counts. bg stays 0 until something sets the _MainTex offset.
        return $"x={F(player.position.x)} y={F(player.position.y)} facing={(player.rotation.eulerAngles.y == 180 ? "left" : "right")}"
            + $" HP={F(PlayerStatus.currentHP)}/{F(PlayerStatus.MaxHP)} MP={F(PlayerStatus.currentMP)}/{F(PlayerStatus.MaxMP)}"
            + $" enemy={(InReach == null ? "-" : F(InReach.currentHP))} kills={Player.countDownEnemy} level={EnemyCreate.Level}"
            + $" XP={F(PlayerStatus.experience)} wall={F(GameUI.CurrentWallHealth)} bg={F(Background.GetComponent<Renderer>().material.GetTextureOffset("_MainTex").x)}"
            + $" scale={F(Time.timeScale)} google={Google.GoogleId}";
    }

    static string F(double value)
    {
        // Up to five decimals, no trailing zeros and a dot as separator: 2.5 gives "2.5", 1/3
        // gives "0.33333" and 100 gives "100".
        return value.ToString("0.#####", CultureInfo.InvariantCulture);
    }
}
