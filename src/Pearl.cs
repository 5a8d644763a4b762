/*
 * A pearl that flips between available and unavailable every two seconds and pays out once if the
 * player touches it while it is available. Start launches OpenClose, which toggles isAvailable and
 * the matching animator flag. A pickup credits the score just above the pearl, counts it in
 * PlayerStats, plays the sound and spawns particles as a child.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Pearl : MonoBehaviour
{
    [SerializeField]
    private int score = 10;

    [SerializeField]
    private ParticleSystem particleSystem;

    private Animator animator;

    private SoundsManager soundsManager;

    private bool isAvailable;

    private bool isEmpty;

    private Coroutine openCloseCoroutine;

    private void Awake()
    {
        soundsManager = FindObjectOfType<SoundsManager>();

        animator = GetComponent<Animator>();
    }

    void Start()
    {
        openCloseCoroutine = StartCoroutine(OpenClose());
    }

    void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.tag == "Player" && isAvailable && !isEmpty)
        {
            // Stopping the toggle leaves isAvailable fixed at true, which the condition above
            // guarantees, so from here on isEmpty alone blocks any further pickup.
            StopCoroutine(openCloseCoroutine);

            isEmpty = true;

            animator.SetBool("IsEmpty", true);

            Vector2 position = transform.position;

            position.y += 0.3f;

            collision.gameObject.GetComponent<Diver>().AddPoints(score, position);

            PlayerStats.PearlsCollected++;

            soundsManager.Instance.PickupPearl();

            Instantiate(particleSystem, transform);
        }
    }

    IEnumerator OpenClose()
    {
        yield return new WaitForSeconds(Random.Range(0f, 1f)); // Random delayed starts of animation

        while (true)
        {
            isAvailable = !isAvailable;

            animator.SetBool("IsAvailable", isAvailable);

            yield return new WaitForSeconds(2);
        }
    }
}
