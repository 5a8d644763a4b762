/*
 * Handles the player landing on an enemy, with the Diver reading its public flags to pick a kick,
 * a stomp or an instant hit. Each hit scores jumpPoints and flashes white for 0.1 s. Reaching
 * maxJumpCount slows time, drops coins one per 0.1 s, waits for the flash, unlocks any
 * achievement, then pools or destroys its MovingEnemie parent or itself.
 */
using System.Collections;
using UnityEngine;

public class Enemy : MonoBehaviour
{
    public bool kickFromPlatform = false;
    public float kickPower = 0f;
    public bool allowJump = true;
    public int maxJumpCount = 1;
    public int jumpPoints = 0;
    public float jumpForce = 0;
    public bool instantDestroy = false;

    [SerializeField] private ParticleSystem fishJumpParticle;
    [SerializeField] private ParticleSystem fishDieParticle;
    [SerializeField] private Material whiteMaterial;
    [SerializeField] private GameObject coinPrefab;
    public int coinsCount;
    [SerializeField] private string achievementId = "";

    private SoundsManager soundsManager;
    private MovingEnemie movingEnemie;
    private SpriteRenderer spriteRenderer;
    private Material defaultMaterial;
    /// <summary>
    /// A single cached wait, reused while polling for the flash to end.
    /// </summary>
    private WaitForSeconds wait = new WaitForSeconds(0.1f);

    private bool willDie = false;
    private bool flashInProgress = false;

    private int jumped = 0;

    private void Awake()
    {
        soundsManager = FindObjectOfType<SoundsManager>();
        movingEnemie = GetComponentInParent<MovingEnemie>();
        spriteRenderer = GetComponent<SpriteRenderer>();
        defaultMaterial = spriteRenderer.material;
    }

    private void OnEnable()
    {
        // Resets the hit state each time the object is enabled, so a pooled enemy starts fresh.
        willDie = false;
        jumped = 0;
    }

    public void PlayerCollision(Diver diver)
    {
        // Once dying, further hits score nothing while the removal coroutine runs.
        if (willDie)
        {
            return;
        }

        jumped++;
        diver.AddPoints(jumpPoints);

        // With maxJumpCount 2, the first hit plays particles and sound, and the second starts the
        // removal.
        if (jumped >= maxJumpCount)
        {
            willDie = true;
            diver.SlowMotion();

            StartCoroutine(CreateCoinsAndDestroy());
            StartCoroutine(Flash());
        } else
        {
            if (fishJumpParticle != null)
            {
                Instantiate(fishJumpParticle, transform.position, Quaternion.identity);
            }

            soundsManager.Instance.FishJump();
            StartCoroutine(Flash());
        }
    }

    private IEnumerator CreateCoinsAndDestroy()
    {
        if (fishDieParticle)
        {
            Instantiate(fishDieParticle, gameObject.transform.position, Quaternion.identity);
        }

        for (int i = 0; i < coinsCount; i++)
        {
            Instantiate(coinPrefab, gameObject.transform.position, Quaternion.identity);
            yield return new WaitForSeconds(0.1f);
        }

        while (flashInProgress)
        {
            yield return wait;
        }

        // An empty id skips the achievement lookup.
        if (achievementId != "")
        {
            GameServices.UnlockAchievement(Constants.EnemyAchievements[achievementId]);
        }

        if (movingEnemie)
        {
            if (movingEnemie.HandleByPool) {
                ObjectPool.Instance.ReturnToPool(movingEnemie.gameObject);
            } else {
                Destroy(movingEnemie.gameObject);
            }

        } else
        {
            Destroy(gameObject);
        }
    }

    private IEnumerator Flash()
    {
        flashInProgress = true;
        spriteRenderer.material = whiteMaterial;

        yield return new WaitForSeconds(0.1f);

        spriteRenderer.material = defaultMaterial;

        flashInProgress = false;
    }
}
