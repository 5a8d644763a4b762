using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A coin flies out with a random sideways impulse and bounces on platforms. It can be picked up
/// after 0.1 s and explodes after destroyAfter seconds.
/// </summary>
public class Coin : MonoBehaviour
{
    private SoundsManager soundsManager;

    private Rigidbody2D rb2d;

    private bool readyForPickUp;

    private bool picked;

    [SerializeField]
    private int score = 1;

    [SerializeField]
    private float xForce = 150; // Initial X force

    [SerializeField]
    private float yForce = 150; // Initial Y force

    [SerializeField]
    private float destroyAfter = 5f; // Destroy after some seconds if player don't pick up

    [SerializeField]
    private ParticleSystem explosion;

    private void Awake()
    {
        soundsManager = FindObjectOfType<SoundsManager>();
    }

    void Start()
    {
        rb2d = GetComponent<Rigidbody2D>();

        // Set initial impulse
        rb2d.AddForce(new Vector2(Random.Range(-xForce, xForce), yForce));

        soundsManager.Instance.NewCoin();

        // Make a pickupable after some time (it happens because when a player pickups a, for some time
        // many of them remains and are also mark as pickupable, but we want to pick up only one!
        StartCoroutine(DelayedReady());

        // Destroy if after some time a player doesn't pick up a coin
        StartCoroutine(DelayedDestroy());
    }

    void OnCollisionEnter2D(Collision2D collision)
    {
        if (readyForPickUp && collision.gameObject.tag == "Player")
        {
            Pick(collision);
        }
    }

    /// <summary>
    /// Stay is checked too, so a diver already touching the coin when it becomes ready still picks
    /// it up.
    /// </summary>
    void OnCollisionStay2D(Collision2D collision)
    {
        if (readyForPickUp && collision.gameObject.tag == "Player")
        {
            Pick(collision);
        }
    }

    void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.tag == "Platform" && rb2d.velocity.y < 0f) // We need to check velocity to avoid infinity loop
        {
            rb2d.AddForce(Vector2.up * yForce);
        }
    }

    void Pick(Collision2D collision)
    {
        // Enter and Stay can both fire in one step. This flag keeps it to one award and one count
        // per coin.
        if (picked)
        {
            return;
        }

        picked = true;

        Vector2 position = transform.position;

        position.y += 0.3f;

        // Anything tagged Player is expected to carry a Diver.
        collision.gameObject.GetComponent<Diver>().AddPoints(score, position);

        PlayerStats.CoinsCollected++;

        soundsManager.Instance.PickupCoin();

        Instantiate(explosion, transform.position, Quaternion.identity);

        Destroy(gameObject);
    }

    IEnumerator DelayedReady()
    {
        yield return new WaitForSeconds(0.1f);

        readyForPickUp = true;
    }

    IEnumerator DelayedDestroy()
    {
        yield return new WaitForSeconds(destroyAfter);

        // Reached only if the coin was not picked, since destroying the object in Pick also stops
        // this coroutine.
        Instantiate(explosion, transform.position, Quaternion.identity);

        Destroy(gameObject);
    }

}
