/*
 * Drives the player-character. While the game runs, each frame checks ground and bubble contact
 * under its feet, jumps automatically, walks, turns one-way platform collisions on or off, tracks
 * falling time and oxygen, and scores new height. A lost life either starts a blinking respawn or,
 * with no lives left, offers a reward panel once and then dies. Reward events from RewardsManager
 * add a life and glide the body back to its highest height before respawning. On destroy, it
 * reports run stats to leaderboards.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Diver : MonoBehaviour
{
    /// <summary>
    /// Dead zone for horizontal speed: while its absolute value stays at or below this, the facing
    /// direction is kept.
    /// </summary>
    private const float stopMagnitude = 0.15f;

    [Header("General")]
    [SerializeField] private float walkingSpeed = 1.5f;
    [Header("Jumping")]
    [SerializeField] private float jumpSpeed = 300f;
    [SerializeField] private float initialJumpSpeed = 550f;

    [Header("Falling")]
    [SerializeField] private float falling = 0f;
    [SerializeField] private float fallingLimit = 1f;

    [Header("Check If Is On Ground")]
    [SerializeField] private Transform groundCheckStart;
    [SerializeField] private Transform groundCheckEnd;
    [SerializeField] private LayerMask groundLayersMask;

    [Header("Check If Is On Bubble")]
    [SerializeField] private LayerMask bubblesLayerMask;

    [Header("60 second of oxygen")]
    [SerializeField] private float oxygenConsumptionSpeed = 1f;
    [SerializeField] private OxygenIndicator oxygenIndicator;

    [SerializeField] private LivesIndicator livesIndicator;

    [Header("Score")]
    [SerializeField] private GameObject scoreBubble;
    [SerializeField] private Transform scoreBubblesWrapper;

    private Animator animator;
    private Rigidbody2D rb2d;
    private SpriteRenderer spriteRenderer;
    private GameManager gameManager;
    private ScoreManager scoreManager;
    private SoundsManager soundsManager;
    private GameObject pausedGamePanel;
    private RewardsManager rewardsManager;

    private Animator cameraAnimator;
    private Camera mainCamera;

    private int playerLayer;
    private int platformsLayer;
    private int solidPlatformsLayer;
    private int bubblesLayer;

    private bool isGrounded = true;
    private bool isOnBubble = false;
    private bool canMove = true;
    private bool isJumping = false;
    private bool isFacingRight = true;
    private bool willDie = false;
    /// <summary>
    /// Set on losing a life and cleared only when FinishRespawn ends, so oxygen and falling checks
    /// cannot take a second life meanwhile.
    /// </summary>
    private bool lostLife = false;
    private bool isKicked = false;
    private bool isDead = false;
    /// <summary>
    /// True during the blinking after a respawn; together with lostLife it blocks kicks from
    /// enemies.
    /// </summary>
    private bool isRespawned = false;
    /// <summary>
    /// While set, Update does nothing but move the body toward maxReachedHeight.
    /// </summary>
    private bool isRestoring = false;
    /// <summary>
    /// Count of consecutive jumps made from bubbles, sent out as the combo multiplier.
    /// </summary>
    private int bubblesJumpCounter = 0;

    /// <summary>
    /// Starting with one life, the first loss already leads to the reward offer.
    /// </summary>
    private int lives = 1;

    private float oxygen = 100;
    private float maxReachedHeight = 0;

    /// <summary>
    /// The reward panel is offered at most once per run; a later loss with no lives calls Die.
    /// </summary>
    private bool rewardRequested = false;

    /// <summary>
    /// Remembers the last enemy hit, so the same trigger is ignored until exit or kick recovery.
    /// </summary>
    private Enemy lastEnemyCollision;

    private void Awake()
    {
        gameManager = FindObjectOfType<GameManager>();
        scoreManager = FindObjectOfType<ScoreManager>();
        soundsManager = FindObjectOfType<SoundsManager>();
        pausedGamePanel = FindObjectOfType<GameObject>();
        rewardsManager = FindObjectOfType<RewardsManager>();
        animator = GetComponent<Animator>();
        rb2d = GetComponent<Rigidbody2D>();
        spriteRenderer = GetComponent<SpriteRenderer>();

        playerLayer = gameObject.layer;

        platformsLayer = LayerMask.NameToLayer("Platform");
        bubblesLayer = LayerMask.NameToLayer("Bubble");
        solidPlatformsLayer = LayerMask.NameToLayer("SolidPlatform");

        mainCamera = Camera.main;
        cameraAnimator = mainCamera.GetComponent<Animator>();
    }

    private void Start()
    {
        // Rounded to one decimal, e.g. y = 3.46 gives 34.6, then 35, then 3.5, matching the
        // rounding in UpdateScore.
        maxReachedHeight = Mathf.Round(transform.position.y * 10f) / 10f;
        scoreManager.Score = 0;
        PlayerStats.ResetAll();

        // Static events; OnDestroy removes these handlers again.
        RewardsManager.Rewarded += Rewarded;
        RewardsManager.RewardClosed += RewardClosed;

        Settings.IsRewardRequested = false;
    }

    private void Update()
    {
        if (isRestoring)
        {
            RestoreHigherPosition();

            return;
        }

        // When the game is not running, only walking input is processed, and only if canMove is
        // still true.
        if (GameManager.IsGameRunning)
        {
            CheckIfGrounded();
            Jump();
            HandleControlls();
            IgnoreCollisions();
            HandleFalling();
            ConsumeOxygen();
            UpdateScore();
        } else
        {
            HandleControlls();
        }
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        // Relies on isOnBubble from the latest CheckIfGrounded, so touching a bubble while rising
        // scores nothing.
        if (collision.gameObject.GetComponent<Bubble>() && isOnBubble)
        {
            AddPoints(1);
        }
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if(collision.tag == "Enemy")
        {
           EnemyCollision(collision.gameObject);
        }
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.tag == "Enemy")
        {
            lastEnemyCollision = null;
        }
    }

    private void OnDestroy()
    {
        RewardsManager.Rewarded -= Rewarded;
        RewardsManager.RewardClosed -= RewardClosed;

        Settings.LastScore = PlayerStats.Score;

        GameServices.ReportScore(Constants.TopScoreLeaderBoardId, PlayerStats.Score);
        GameServices.ReportScore(Constants.TopCoinsCollectorsId, PlayerStats.CoinsCollected);
        GameServices.ReportScore(Constants.TopPearlsCollectorsId, PlayerStats.PearlsCollected);
        // Distance is multiplied by 100 before it is reported.
        GameServices.ReportScore(Constants.TopDistanceReachedId, PlayerStats.Distance * 100);
    }

    /// <summary>
    /// Collisions are restored first so the launch starts from platforms; a positive speed makes
    /// Jump fire whatever the ground state.
    /// </summary>
    public void StartJumping()
    {
        DoNotIgnoreCollisions();
        Jump(initialJumpSpeed);
    }


    /// <summary>
    /// Places the floating score text 0.45 units below the player.
    /// </summary>
    public void AddPoints(int points)
    {
        Vector2 position = transform.position;
        position.y -= 0.45f;

        AddPoints(points, position);
    }

    public void AddPoints(int points, Vector2 position)
    {
        // The score gains the combo-adjusted amount, but the text shows the raw points plus the
        // multiplier, e.g. "+5x3".
        scoreManager.Score += scoreManager.PointsAfterCombo(points);
        PlayerStats.Score = scoreManager.Score;

        GameObject scoreText = Instantiate(scoreBubble, position, Quaternion.identity, scoreBubblesWrapper);
        scoreText.GetComponentInChildren<TextMesh>().text = "+" + points + (scoreManager.ComboMultiplier > 1 ? "x" + scoreManager.ComboMultiplier : "");
    }

    /// <summary>
    /// Caps oxygen at 100 and returns the whole-number excess. For example, 90 + 25 stores 100 and
    /// returns 15, while 90 + 10.7 returns 0.
    /// </summary>
    public int AddOxygene(float amount)
    {
        int extraAmount = 0;
        oxygen += amount;

        if (oxygen > 100)
        {
            extraAmount = Mathf.Max(0, (int)oxygen - 100);
            oxygen = 100;
        }

        return extraAmount;
    }

    public void SlowMotion()
    {
        // WaitForSeconds runs on scaled time, so the 0.25 s wait lasts about 0.5 real seconds at
        // half speed.
        Time.timeScale = 0.5f;

        StartCoroutine(SetFullSpeed());
    }

    private IEnumerator SetFullSpeed()
    {
        yield return new WaitForSeconds(0.25f);

        Time.timeScale = 1f;
    }

    public void Die()
    {
        // isDead makes repeat calls no-ops; after 0.2 s the "Game" scene reloads with the
        // game-over flag set.
        if (isDead)
        {
            return;
        }

        rewardsManager.HidePanel();
        PauseManager.ResumeGame();

        isDead = true;
        canMove = false;
        GameManager.IsGameRunning = false;

        StartCoroutine(ShowGameOverScreen());
    }

    private IEnumerator ShowGameOverScreen()
    {
        yield return new WaitForSeconds(0.2f);

        PlayerStats.IsGameOver = true;
        gameManager.Instance.LoadScene("Game");
    }

    private void EnemyCollision(GameObject other)
    {
        Enemy enemy = other.GetComponent<Enemy>();

        if (enemy == lastEnemyCollision)
        {
            return;
        }

        // Checks run in order: an instant-destroy enemy always kicks and is told of the hit.
        // Otherwise, a jumpable enemy hit while falling is stomped. Otherwise, a kicking enemy
        // pushes the player unless a respawn after a lost life is in progress.
        if (enemy.instantDestroy)
        {
            KickFromPlatform(enemy);
            enemy.PlayerCollision(this);
        }
        else if (enemy.allowJump && rb2d.velocity.y < 0f)
        {
            JumpOnEnemy(enemy, other.transform.position);
        }
        else if (enemy.kickFromPlatform && !isKicked)
        {
            if (!isRespawned || !lostLife)
            {
                KickFromPlatform(enemy);
            }
        }
    }

    private void KickFromPlatform(Enemy enemy)
    {
        if (isKicked)
        {
            return;
        }

        isKicked = true;
        lastEnemyCollision = enemy;
        canMove = false;

        // The push follows the current horizontal velocity; zero or leftward velocity pushes left.
        int direction = rb2d.velocity.x > 0f ? 1 : -1;
        rb2d.AddForce(Vector2.right * direction * enemy.kickPower);
        // With isKicked set, both platform layers are ignored, so the player drops through them
        // until RecoverAfterKick re-enables collisions after 0.5 s.
        IgnoreCollisions();

        StartCoroutine(RecoverAfterKick());

        soundsManager.Instance.Kick();
        cameraAnimator.SetTrigger("Shake");
    }

    private void JumpOnEnemy(Enemy enemy, Vector2 position)
    {
        lastEnemyCollision = enemy;

        if (!isJumping)
        {
            // Zeroing vertical velocity first makes the bounce height independent of falling
            // speed; the same is done in Jump.
            rb2d.velocity = new Vector2(rb2d.velocity.x, 0);
            rb2d.AddForce(Vector2.up * enemy.jumpForce);

            isJumping = true;
        }

        enemy.PlayerCollision(this);
    }

    private IEnumerator RecoverAfterKick()
    {
        yield return new WaitForSeconds(0.5f);

        isKicked = false;
        lastEnemyCollision = null;
        canMove = true;
        DoNotIgnoreCollisions();
    }

    private void CheckIfGrounded()
    {
        // Counts as grounded only when the line under the feet hits ground and the body is not
        // rising.
        isGrounded = Physics2D.Linecast(groundCheckStart.position, groundCheckEnd.position, groundLayersMask) && VelocityY <= 0;
        RaycastHit2D bubbles = Physics2D.Linecast(groundCheckStart.position, groundCheckEnd.position, bubblesLayerMask);

        if (bubbles.collider && VelocityY <= 0)
        {
            // The bubble under the feet is moved to the "BubbleUp" layer.
            bubbles.collider.gameObject.layer = LayerMask.NameToLayer("BubbleUp");
            isOnBubble = true;
        } else
        {
            isOnBubble = false;
        }
    }

    public bool IsGrounded
    {
        get
        {
            return isGrounded;
        }
    }

    public bool IsOnBubble
    {
        get
        {
            return isOnBubble;
        }
    }

    /// <summary>
    /// Called every frame with speed 0, so the player jumps by itself whenever grounded or on a
    /// bubble. isJumping blocks only the next call, which then clears it.
    /// </summary>
    public void Jump(float speed = 0)
    {
        if ((!isJumping && (isGrounded || isOnBubble)) || speed > 0)
        {
            isJumping = true;
            rb2d.velocity = new Vector2(rb2d.velocity.x, 0);
            rb2d.AddForce(Vector2.up * (speed > 0 ? speed : jumpSpeed));
            soundsManager.Instance.Jump();
            cameraAnimator.SetTrigger("ShakeOnJump");

            if (isOnBubble)
            {
                // Three jumps in a row from bubbles send 1, 2, 3; a jump from anywhere else sends
                // 0.
                bubblesJumpCounter++;
            } else
            {
                bubblesJumpCounter = 0;
            }

            EventManager.TriggerEvent("SetComboMultiplier", bubblesJumpCounter);
        } else
        {
            isJumping = false;
        }
    }

    public float VelocityY
    {
        get 
        {
            return rb2d.velocity.y;
        }
    }

    private void HandleControlls()
    {
        if (!canMove) { 
            return; 
        }

        Walk();
    }

    private void Walk()
    {
        float moveHorizontal = Input.GetAxisRaw("Horizontal");
        float accelerometer = Input.acceleration.x;
        // Works out to x·|x|·66.7 clamped to ±1.5. A tilt of 0.1 gives about 0.67, and 0.15
        // already reaches the 1.5 cap.
        float accelerometerStrenght = Mathf.Clamp(accelerometer * 4f * Mathf.Abs(accelerometer / 6f) * 100f, -1.5f, 1.5f);

        // For example, axis 1 with tilt 0.1 and walkingSpeed 1.5 gives (1 + 0.67) × 1.5 ≈ 2.5.
        float movement = (moveHorizontal + accelerometerStrenght) * walkingSpeed;

        // Avoid transfer velocity after kicked
        if (Mathf.Abs(movement) > 0.01f || !isKicked)
        {
            // Writing velocity directly replaces horizontal momentum while keeping the vertical
            // part.
            rb2d.velocity = new Vector2(movement, VelocityY);
            animator.SetBool("IsWalking", Mathf.Abs(rb2d.velocity.x) > 0);
        }

        SetFacing();
    }

    private void SetFacing()
    {
        if (rb2d.velocity.x > stopMagnitude)
        {
            isFacingRight = true;
        }
        else if (rb2d.velocity.x < -stopMagnitude)
        {
            isFacingRight = false;
        }

        animator.SetBool("FacingRight", isFacingRight);
    }

    private void IgnoreCollisions()
    {
        // Regular platforms are passed through while rising, standing on a bubble, being kicked or
        // when the game is not running; solid platforms only while kicked.
        Physics2D.IgnoreLayerCollision(playerLayer, platformsLayer, (VelocityY > 0 || isOnBubble || isKicked || !GameManager.IsGameRunning));
        Physics2D.IgnoreLayerCollision(playerLayer, solidPlatformsLayer, isKicked);
    }

    private void DoNotIgnoreCollisions()
    {
        Physics2D.IgnoreLayerCollision(playerLayer, platformsLayer, false);
        Physics2D.IgnoreLayerCollision(playerLayer, solidPlatformsLayer, false);
    }

    private void HandleFalling()
    {
        if (VelocityY <= -1f)
        {
            falling += Time.deltaTime;

            // With fallingLimit 1, a full second of fast falling loses a life. LostLive is then
            // called every frame but returns early because of lostLife.
            if (falling >= fallingLimit)
            {
                LostLive();
            }
        }
        else
        {
            falling = 0f;
        }

        animator.SetBool("FallingTooLong", falling >= fallingLimit);
        animator.SetBool("Falling", falling > 0f);
    }

    private void WillDie()
    {
        if (isRespawned)
        {
            return;
        }

        willDie = true;
    }

    private void ConsumeOxygen()
    {
        // Oxygen is 100 units drained at oxygenConsumptionSpeed per second, so at speed 1 it lasts
        // 100 s; the indicator shows the truncated value.
        if (!GameManager.IsGameRunning) {
            return;
        }

        // Once empty, nothing more is drained or reported until FinishRespawn refills oxygen to
        // 100.
        if (oxygen <= 0)
        {
            return;
        }

        oxygen -= Time.deltaTime * oxygenConsumptionSpeed;
        oxygenIndicator.Amount = (int)oxygen;

        if (oxygen <= 0)
        {
            LostLive();
        }
    }

    private void LostLive()
    {
        if (lostLife)
        {
            return;
        }

        lostLife = true;
        soundsManager.Instance.Dead();

        lives--;
        livesIndicator.Lives = lives;

        Respawn();
    }

    private void Respawn()
    {
        // Ignored during blinking or restoring. With lives left it blinks and resumes. With none,
        // it offers the reward once, and otherwise dies. If RewardClosed arrives while restoring,
        // this returns, and the restore calls it again once finished.
        if (isRespawned || isRestoring)
        {
            return;
        }

        if (lives > 0)
        {
            isRespawned = true;

            StartCoroutine(FinishRespawn());
        } else if (!rewardRequested)
        {
            RequestRewards();
        } else
        {
            Die();
        } 
    }

    private void RequestRewards()
    {          
        PauseManager.PauseGame();
        rewardRequested = true;
        rewardsManager.ShowPanel();
    }

    private void Rewarded()
    {
        lives++;
        livesIndicator.Lives = lives;

        // A static body is not moved by physics, so the transform can be moved directly toward the
        // target.
        rb2d.bodyType = RigidbodyType2D.Static;

        isRestoring = true;
    }

    private void RewardClosed()
    {
        PauseManager.ResumeGame();
        Respawn();
    }

    private void RestoreHigherPosition()
    {
        // Moves at 10 units/s toward x = 0 at the best height, so 25 units away takes about 2.5 s.
        // Within 0.1 units, physics is restored and the respawn runs.
        Vector2 target = new Vector2(0, maxReachedHeight);
        float distance = Vector2.Distance(transform.position, target);

        if (distance < 0.1f)
        {
            rb2d.bodyType = RigidbodyType2D.Dynamic;
            isRestoring = false;
            Respawn();

            return;
        }

        transform.position = Vector2.MoveTowards(transform.position, target, 10 * Time.deltaTime);
    }

    private IEnumerator FinishRespawn()
    {
        oxygen = 100;
        willDie = false;
        lastEnemyCollision = null;

        // 30 toggles of 0.1 s give about 3 s of blinking, during which lostLife and isRespawned
        // both stay true.
        int loops = 30;

        while (loops-- > 0)
        {
            yield return new WaitForSeconds(0.1f);
            spriteRenderer.enabled = !spriteRenderer.enabled;
        }

        spriteRenderer.enabled = true;

        isRespawned = false;
        lostLife = false;

        yield return null;
    }

    private void UpdateScore()
    {
        // Awards 10 points per unit of new height. For example, a best of 3.5 and a current 4.2
        // give a diff of 0.7 and +7 points; Distance keeps the truncated best height.
        float reachedHeight = Mathf.Round(transform.position.y * 10f) / 10f;
        float heightDiff = reachedHeight - maxReachedHeight;

        if (heightDiff > 0f)
        {
            maxReachedHeight = reachedHeight;

            scoreManager.Score += Mathf.RoundToInt(heightDiff * 10);

            PlayerStats.Distance = (int) maxReachedHeight;
            PlayerStats.Score = scoreManager.Score;
        }
    }

    private void Pause()
    {
        pausedGamePanel.SetActive(true);
    }

    private void Resume()
    {
        pausedGamePanel.SetActive(false);
    }
}
