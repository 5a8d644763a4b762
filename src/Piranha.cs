/*
 * Plays an idle mouth animation. After a random delay, a coroutine sets "Open" on and off, holding
 * each state for frameDuration, repeats that a random number of times, then picks a new delay.
 * inAnimation stops a second coroutine from starting while one runs.
 */
using System.Collections;
using UnityEngine;

public class Piranha : MonoBehaviour
{
    [SerializeField] private float minAnimationDelay = 1f;
    [SerializeField] private float maxAnimationDelay = 2f;
    [SerializeField] private int minAnimationRepeat = 1;
    [SerializeField] private int maxAnimationRepeat = 3;

    [SerializeField] private float frameDuration = 0.2f;

    private Animator animator;
    private WaitForSeconds delay;

    private float nextAnimation;
    private bool inAnimation = false;

    private void Awake()
    {
        animator = GetComponent<Animator>();
        // frameDuration is read only here, so changing it at runtime has no effect.
        delay = new WaitForSeconds(frameDuration);
    }

    private void Start()
    {
        nextAnimation = NextAnimationDelay();
    }

    private void Update()
    {
        nextAnimation -= Time.deltaTime;

        if (nextAnimation <= 0f && !inAnimation)
        {
            inAnimation = true;
            StartCoroutine(Animate());
        }
    }

    private float NextAnimationDelay()
    {
        return Random.Range(minAnimationDelay, maxAnimationDelay);
    }

    private IEnumerator Animate()
    {
        for (int i = 0; i < Random.Range(minAnimationRepeat, maxAnimationRepeat); i++)
        {
            yield return delay;
            animator.SetBool("Open", true);
            yield return delay;
            animator.SetBool("Open", false);
        }

        nextAnimation = NextAnimationDelay();
        inAnimation = false;

        yield return null;
    }
}
