/*
 * Drives the player in a touch-controlled brawler: it reads a joystick and two UI buttons, moves
 * and flips the transform, sets Animator bools, and deals damage to whichever enemy sits in its
 * trigger. Start must run before any button click, because it caches the StatusController,
 * AudioSource, EnemyCreate and GooglePlayGame components and attaches the click handlers that use
 * them. Each frame Update refreshes the bars and checks for death, then calls MovePlayer, which
 * also runs the combo and special-attack timers; after that it regenerates health, raises the
 * enemy level and checks for kills. The trigger callbacks set onTrigger and enemyStatusController,
 * which the attacks and CheckEnemy read. CheckEnemy clears both after a kill and turns the kill
 * into achievements, a leaderboard score and experience, while death slows time and reloads scene
 * 0.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class PlayerController : MonoBehaviour
{
    public SimpleHealthBar healthBar;
    public SimpleHealthBar powerBar;
    StatusController statusController;
    /// <summary>
    /// Set by OnTriggerEnter2D and cleared on trigger exit or after a kill; null means no enemy is
    /// in reach.
    /// </summary>
    StatusController enemyStatusController;
    EnemyCreate enemyCreate;
    AudioSource audioSourceController;
    public AudioClip punchInSound;
    public AudioClip punchOutSound;
    public AudioClip chidoriSound;
    public TimeManager timeManager;
    public Animator PlayerAnimator;
    public Animation PlayerAnimation;
    float moveSpeed;
    /// <summary>
    /// turnRight and turnLeft are always assigned as opposites, and every change between them
    /// rotates the transform 180 degrees about Y.
    /// </summary>
    bool turnRight = true;
    bool turnLeft;
    public Button buttonAttack, buttonSpecial;
    public Joystick JoystickTouch;
    public bool IsWalk;
    /// <summary>
    /// Static, so the value is shared by every instance and other classes can read it without a
    /// reference.
    /// </summary>
    public static bool IsRunning;
    [SerializeField] public bool IsAttack, IsAttackSpecial, IsDead, IsDamaged;
    /// <summary>
    /// Combo steps, set strictly in order 1 to 4; the fifth press clears all four.
    /// </summary>
    bool isAttack1, isAttack2, isAttack3, isAttack4;
    bool onTrigger;
    /// <summary>
    /// Kill count that triggers the next enemy level; it is multiplied by the new level each time
    /// it is reached, e.g. 5 becomes 10 when Level rises to 2.
    /// </summary>
    public int nextNevelEney = 5;
    public int countDownEnemy;
    /// <summary>
    /// Seconds left until the next 1-point health regeneration.
    /// </summary>
    float timeRecover = 5;
    Vector3 targetAngles;
    float timeTempSpecial, timeTempAttack;
    GooglePlayGame google;
    /// <summary>
    /// Multiplies the experience granted per kill in CheckEnemy; static, so one value for all
    /// instances.
    /// </summary>
    public static double factMultAds = 1;
    public Color flashColour = new Color(1f, 0f, 0f, 0.1f);

    /// <summary>
    /// Yields at least one frame, then keeps yielding each frame while the Animation component is
    /// playing.
    /// </summary>
    IEnumerator WaitForAnimation(Animation animation)
    {
        do
        {
            yield return null;
        } while (animation.isPlaying);
    }
    /// <summary>
    /// Waits for the length of the layer-0 state current at the moment of the call; a later change
    /// of state does not extend or shorten the wait.
    /// </summary>
    IEnumerator WaitForAnimation(Animator animator)
    {
        yield return new WaitForSeconds(animator.GetCurrentAnimatorStateInfo(0).length);
    }

    /// <summary>
    /// Delays the hit so damage lands when the swing animation ends. The null check runs after the
    /// wait because a trigger exit or a kill may clear the target meanwhile.
    /// </summary>
    IEnumerator TakeEnemyDamage(float damage)
    {
        yield return WaitForAnimation(PlayerAnimator);
        if (enemyStatusController != null)
        {
            enemyStatusController.GiveDamage(damage);
        }
    }
    /// <summary>
    /// Each press advances the combo one step, with damage scaling from Attack. For Attack 10 the
    /// presses deal 10, 10.1, 10.3, 10.4 and 10.8, and the sixth press starts again at AtkC1. Every
    /// press adds 1 MP.
    /// </summary>
    public void OnButtonAttack_Click()
    {
        IsAttack = true;
        // IsAttack has just been set, so only IsDamaged can block the press here.
        if (!IsDamaged && IsAttack)
        {
            statusController.AddMagic(1);
            // The miss clip is the default, and it is swapped for the impact clip only when an
            // enemy is in reach.
            audioSourceController.clip = punchOutSound;
            if (onTrigger && enemyStatusController != null)
            {
                audioSourceController.clip = punchInSound;
            }
            if (!isAttack1)
            {
                // The combo timer resets only on the first step, so all five presses must land
                // within 1.2 s of it, or MovePlayer resets the combo to step one.
                timeTempAttack = 0;
                isAttack1 = true;
                PlayerAnimator.SetBool("AtkC1", true);
                if (onTrigger && enemyStatusController != null)
                {
                    StartCoroutine(TakeEnemyDamage(statusController.Attack));
                }
            }
            else if (isAttack1 && !isAttack2)
            {
                isAttack2 = true;
                PlayerAnimator.SetBool("AtkC2", true);
                if (onTrigger && enemyStatusController != null)
                {
                    StartCoroutine(TakeEnemyDamage(statusController.Attack * 1.01f));
                }
            }
            else if (isAttack1 && isAttack2 && !isAttack3)
            {
                isAttack3 = true;
                PlayerAnimator.SetBool("AtkC3", true);
                if (onTrigger && enemyStatusController != null)
                {
                    StartCoroutine(TakeEnemyDamage(statusController.Attack * 1.03f));
                }
            }
            else if (isAttack1 && isAttack2 && isAttack3 && !isAttack4)
            {
                isAttack4 = true;
                PlayerAnimator.SetBool("AtkC4", true);
                if (onTrigger && enemyStatusController != null)
                {
                    StartCoroutine(TakeEnemyDamage(statusController.Attack * 1.04f));
                }
            }
            else if (isAttack1 && isAttack2 && isAttack3 && isAttack4)
            {
                isAttack1 = false;
                isAttack2 = false;
                isAttack3 = false;
                isAttack4 = false;
                PlayerAnimator.SetBool("AtkC5", true);
                if (onTrigger && enemyStatusController != null)
                {
                    StartCoroutine(TakeEnemyDamage(statusController.Attack * 1.08f));
                }
            }
            if (audioSourceController.enabled)
            {
                audioSourceController.PlayDelayed(0.1f);
            }
        }
        // The power bar is refreshed even when a hit blocked the press.
        powerBar.UpdateBar(statusController.currentMP, statusController.MaxMP);
    }

    public void OnButtonSpecial_Click()
    {
        // Needs a full power bar and no combo, hit reaction or running special.
        if (!IsAttack && !IsDamaged && !IsAttackSpecial && powerBar.GetCurrentFraction >= 1)
        {
            timeTempSpecial = 0;
            IsAttackSpecial = true;

            // The special spends all MP.
            statusController.currentMP = 0;
            // The special always plays facing right, so a left-facing player is flipped first.
            if (turnLeft)
            {
                turnLeft = false;
                turnRight = true;
                transform.Rotate(0f, 180f, 0f);
            }
            powerBar.UpdateBar(statusController.currentMP, statusController.MaxMP);

            audioSourceController.clip = chidoriSound;
            if (audioSourceController.enabled)
            {
                audioSourceController.PlayDelayed(0.1f);
            }
        }
    }
    void Start()
    {
        statusController = GetComponent<StatusController>();
        audioSourceController = GetComponent<AudioSource>();
        // If no object carries the tag, FindGameObjectWithTag returns null and the GetComponent
        // call throws.
        enemyCreate = GameObject.FindGameObjectWithTag("EnemyCreate").GetComponent<EnemyCreate>();
        google = GameObject.FindGameObjectWithTag("Google").GetComponent<GooglePlayGame>();
        buttonAttack.onClick.AddListener(OnButtonAttack_Click);
        buttonSpecial.onClick.AddListener(OnButtonSpecial_Click);
        MoveOffSetController.speed = 0;
        statusController.currentMP = statusController.MaxMP;
        statusController.currentHP = statusController.MaxHP;
        powerBar.UpdateBar(statusController.currentMP, statusController.MaxMP);
        healthBar.UpdateBar(statusController.currentHP, statusController.MaxHP);
        google.ReportProgressAchievements("ACHIEVEMENT_ID_1", 0, null);
    }

    /// <summary>
    /// Entry point for other scripts to hurt the player; the health bar is updated at once rather
    /// than waiting for Update.
    /// </summary>
    public void GiveDamage(float damage)
    {
        statusController.GiveDamage(damage);
        healthBar.UpdateBar(statusController.currentHP, statusController.MaxHP);
    }
    void Update()
    {
        powerBar.UpdateBar(statusController.currentMP, statusController.MaxMP);
        healthBar.UpdateBar(statusController.currentHP, statusController.MaxHP);
        // The IsDead guard makes the death sequence run once, since HP stays at or below zero on
        // later frames.
        if (statusController.currentHP <= 0 && !IsDead)
        {
            IsDead = true;
            statusController.ShowGameOver();
            timeManager.DoSlowMotion();
            PlayerAnimator.SetBool("Damage", false);
            PlayerAnimator.SetBool("Down", true);
            StartCoroutine(LoadNewScene());
        }
        else
        {
            // MovePlayer runs before the Damage flag is set below. Its CanMove check therefore
            // sees the flag left from the previous frame, and movement and turning are blocked for
            // one frame after a hit.
            MovePlayer();

            if (IsDamaged)
            {
                isAttack2 = false;
                isAttack1 = false;
                isAttack3 = false;
                isAttack4 = false;
                PlayerAnimator.SetBool("Damage", true);
                IsDamaged = false;
            }
            else
            {
                PlayerAnimator.SetBool("Damage", false);
            }
            // Keeps only the Y rotation, so the 180-degree flips survive while any X or Z tilt is
            // removed.
            transform.rotation = Quaternion.Euler(0.0f, transform.rotation.eulerAngles.y, 0.0f);
            // Regenerates 1 HP every 5 seconds while alive.
            timeRecover -= Time.deltaTime;
            if (timeRecover <= 0)
            {
                timeRecover = 5;
                statusController.AddHealth(1);
            }
            if (countDownEnemy >= nextNevelEney)
            {
                enemyCreate.Level++;
                nextNevelEney *= enemyCreate.Level;
            }
            // Checked every frame while an enemy is in reach, so a kill from delayed combo damage
            // is still counted.
            if (onTrigger)
            {
                CheckEnemy();
            }
        }
    }

    /// <summary>
    /// Handles joystick movement and facing, and also advances the combo and special timers, so it
    /// has to run every living frame.
    /// </summary>
    void MovePlayer()
    {
        if (JoystickTouch.Vertical != 0 || JoystickTouch.Horizontal != 0)
        {
            if (!IsAttack && !IsAttackSpecial && CanMove())
            {
                // A horizontal push of at least 0.6 either way runs at 1.8, anything less walks at
                // 0.7; vertical speed is 1.3 times higher when running, so 2.34.
                if (JoystickTouch.Horizontal >= 0.6 || JoystickTouch.Horizontal <= -0.6)
                {
                    IsRunning = true;
                    moveSpeed = 1.8f;
                    PlayerAnimator.SetBool("Walk", false);
                    PlayerAnimator.SetBool("Run", true);
                }
                else
                {
                    IsWalk = true;
                    IsRunning = false;
                    moveSpeed = .7f;
                    PlayerAnimator.SetBool("Run", false);
                    PlayerAnimator.SetBool("Walk", true);
                }

                // Translate works in local space. When facing left the object is turned 180
                // degrees, so local right is world left, and negating the input still moves it the
                // way the stick points: input -1 at speed 1.8 and a 0.02 s frame gives local
                // +0.036, or world -0.036.
                if (turnRight)
                {
                    transform.Translate(Vector2.right * JoystickTouch.Horizontal * moveSpeed * Time.deltaTime);
                    MoveOffSetController.speed = 0.00033333333f;
                }
                else if (turnLeft)
                {
                    transform.Translate(Vector2.right * -1 * JoystickTouch.Horizontal * moveSpeed * Time.deltaTime);
                    MoveOffSetController.speed = -0.00033333333f;
                }
                transform.Translate(Vector2.up * JoystickTouch.Vertical * (IsRunning ? moveSpeed * 1.3f : moveSpeed) * Time.deltaTime);
            }
        }
        else
        {
            IsWalk = false;
            IsRunning = false;
            PlayerAnimator.SetBool("Run", false);
            PlayerAnimator.SetBool("Walk", false);
            MoveOffSetController.speed = 0;
        }

        // Turning needs CanMove as well, so the player cannot flip mid-attack or mid-hit.
        if (JoystickTouch.Horizontal > 0 && !turnRight && CanMove())
        {
            Debug.Log("turnRight");
            turnRight = true;
            turnLeft = false;
            transform.Rotate(0f, 180f, 0f);

        }
        else if (JoystickTouch.Horizontal < 0 && !turnLeft && CanMove())
        {
            Debug.Log("turnLeft");
            turnRight = false;
            turnLeft = true;
            transform.Rotate(0f, 180f, 0f);
        }

        // The timer also runs while damaged. After 1.2 s it drops the combo and clears AtkC5,
        // which no other path in this class resets.
        if (IsAttack || IsDamaged)
        {
            timeTempAttack += Time.deltaTime;
            if (timeTempAttack >= 1.2f)
            {
                timeTempAttack = 0;
                isAttack1 = false;
                isAttack2 = false;
                isAttack3 = false;
                isAttack4 = false;
                IsAttack = false;
                PlayerAnimator.SetBool("AtkC5", false);
            }
        }
        else
        {
            PlayerAnimator.SetBool("AtkC1", false);
            PlayerAnimator.SetBool("AtkC2", false);
            PlayerAnimator.SetBool("AtkC3", false);
            PlayerAnimator.SetBool("AtkC4", false);
        }
        // Special timeline: from 0.2 to 0.4 s it snaps to x = -6.6, then from 1.8 s it dashes
        // toward x = 7 at 38 units/s. It ends at 2.2 s, so the dash lasts about 0.4 s, up to 15.2
        // units, enough for the 13.6-unit gap. The windows are checked per frame, so a frame
        // longer than 0.2 s can skip the snap.
        if (IsAttackSpecial)
        {
            timeTempSpecial += Time.deltaTime;
            if (timeTempSpecial >= 0.2f && timeTempSpecial <= 0.4f)
            {
                transform.position = new Vector3(-6.6f, transform.position.y, transform.position.z);
            }
            if (timeTempSpecial >= 1.8f && timeTempSpecial <= 2.3f)
            {
                transform.position = Vector3.MoveTowards(transform.position, new Vector3(7, transform.position.y, transform.position.z), 38 * Time.deltaTime);
                MoveOffSetController.speed = 0.00033333333f;
            }
            if (timeTempSpecial >= 2.2f)
            {
                MoveOffSetController.speed = -0.001f;
                IsAttackSpecial = false;
                timeTempSpecial = 0;
            }
        }
        else
        {
            PlayerAnimator.SetBool("AtkSp", false);
        }
        // AtkSp mirrors IsAttackSpecial each frame, overriding the false set just above.
        PlayerAnimator.SetBool("AtkSp", IsAttackSpecial);
        PlayerAnimator.SetBool("Damage", false);
    }

    /// <summary>
    /// Only colliders tagged Enemy count, and a newly entered enemy replaces any earlier target.
    /// </summary>
    private void OnTriggerEnter2D(Collider2D collision)
    {
        Debug.Log("OnTriggerEnter2D: " + collision.gameObject.tag);
        if (collision.gameObject.tag == "Enemy")
        {
            enemyStatusController = collision.gameObject.GetComponent<StatusController>();
            onTrigger = true;

            // During a special, contact deals four times Attack at once, with no animation wait,
            // and the kill is checked immediately.
            if (IsAttackSpecial)
            {
                if (enemyStatusController != null)
                {
                    enemyStatusController.GiveDamage(statusController.Attack * 4);
                }
                CheckEnemy();
            }
        }
    }

    void CheckEnemy()
    {
        // The milestones compare countDownEnemy before the increment at the end of this block, so
        // each one matches the kills counted before this kill.
        if (enemyStatusController != null && enemyStatusController.IsDead)
        {
            if (countDownEnemy == 5)
            {
                google.ReportProgressAchievements("ACHIEVEMENT_ID_1", 100, null);
                google.ReportProgressAchievements("ACHIEVEMENT_ID_2", 0, null);
            }
            if (countDownEnemy == 10)
            {
                google.ReportProgressAchievements("ACHIEVEMENT_ID_2", 100, null);
                google.ReportProgressAchievements("ACHIEVEMENT_ID_3", 0, null);
            }
            if (countDownEnemy == 15)
            {
                google.ReportProgressAchievements("ACHIEVEMENT_ID_3", 100, null);
                google.ReportProgressAchievements("ACHIEVEMENT_ID_4", 0, null);
            }
            if (countDownEnemy == 20)
            {
                google.ReportProgressAchievements("ACHIEVEMENT_ID_4", 100, null);
                google.ReportProgressAchievements("ACHIEVEMENT_ID_5", 0, null);
            }
            if (countDownEnemy == 25)
            {
                google.ReportProgressAchievements("ACHIEVEMENT_ID_5", 100, null);
                google.ReportProgressAchievements("ACHIEVEMENT_ID_6", 0, null);
            }
            if (countDownEnemy == 30)
            {
                google.ReportProgressAchievements("ACHIEVEMENT_ID_6", 100, null);
                google.ReportProgressAchievements("ACHIEVEMENT_ID_7", 0, null);
            }
            if (countDownEnemy == 50)
            {
                google.ReportProgressAchievements("ACHIEVEMENT_ID_7", 100, null);

            }
            google.ReportScore("LEADERBOARD_ID", countDownEnemy, null);
            // For example, spirit 4 with factMultAds 1 gives 62 × 2 × 1 = 124 experience.
            statusController.AddExperience(62 * (enemyStatusController.spirit / 2) * factMultAds);
            // Clearing the target keeps the same dead enemy from being counted again on later
            // frames.
            onTrigger = false;
            enemyStatusController = null;
            countDownEnemy++;
        }
    }

    /// <summary>
    /// Movement is blocked while any attack flag is set or any attack or damage Animator bool is
    /// still true.
    /// </summary>
    bool CanMove()
    {
        if (!IsAttack && !IsAttackSpecial && PlayerAnimator.GetBool("AtkC1") == false && PlayerAnimator.GetBool("AtkC2") == false && PlayerAnimator.GetBool("AtkC3") == false && PlayerAnimator.GetBool("AtkC4") == false && PlayerAnimator.GetBool("AtkSp") == false && PlayerAnimator.GetBool("Damage") == false)
        {
            return true;
        }
        return false;
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        Debug.Log("OnTriggerExit2D: " + collision.gameObject.tag);
        // Any Enemy-tagged collider leaving clears the target, even while another enemy still
        // overlaps.
        if (collision.gameObject.tag == "Enemy")
        {
            enemyStatusController = null;
            onTrigger = false;
        }
    }

    private IEnumerator LoadNewScene()
    {
        // Waits out the current Animator state plus one second before loading scene 0 from the
        // build list.
        yield return WaitForAnimation(PlayerAnimator);
        yield return new WaitForSeconds(1);
        // Start an asynchronous operation to load the first scene.
        AsyncOperation async = SceneManager.LoadSceneAsync(0);
        // While the asynchronous operation to load the new scene is not yet complete, continue waiting until it's done.
        while (!async.isDone)
        {
            yield return null;
        }
    }
}
