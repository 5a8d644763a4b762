/*
 * Refills a diver's oxygen from a limited tank while the player stays inside this trigger.
 * Entering starts the Load coroutine, which calls AddOxygene every loadSpeed seconds and takes
 * from the tank only the part the diver accepted. Loading stops when the player leaves, when the
 * tank empties or when the diver takes less than a full step. Each stop resets isLoading, the
 * animator flags, the indicator focus and the fill sound.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Oxygen : MonoBehaviour
{
    [SerializeField]
    private float amount = 100f;

    [SerializeField]
    private float loadSpeed = 1f; // How often add oxygen to a diver

    [SerializeField]
    private float loadAmount = 1f; // How much oxygen a diver load each step

    [SerializeField]
    private AudioClip oxygenFill;

    private AudioSource audioSource;

    private Animator animator;

    private Coroutine load;

    private bool isEmpty;

    private bool isLoading;

    private OxygenIndicator oxygenIndicator;

    private void Awake()
    {
        audioSource = GetComponent<AudioSource>();

        animator = GetComponent<Animator>();

        audioSource.clip = oxygenFill;
    }

    void OnTriggerEnter2D(Collider2D collision)
    {
        // The load == null check lets only one refill coroutine run at a time.
        if (collision.tag == "Player" && amount > 0 && load == null)
        {
            load = StartCoroutine(Load(collision.gameObject));
        }
    }


    void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.tag == "Player")
        {
            if (load != null)
            {
                StopCoroutine(load);
            }

            load = null;
            isLoading = false;
            
            UpdateAnimation();

            audioSource.Stop();
        }
    }

    void SetFocusAnimation()
    {
        // The indicator is looked up on first use and then cached.
        if (oxygenIndicator == null)
        {
            oxygenIndicator = FindObjectOfType<OxygenIndicator>();
        }            

        oxygenIndicator.IsFocusAnimation(isLoading);
    }

    void UpdateAnimation()
    {
        animator.SetBool("IsEmpty", isEmpty);

        animator.SetBool("IsLoading", isLoading);

        SetFocusAnimation();
    }

    IEnumerator Load(GameObject diver)
    {
        isLoading = true;

        audioSource.Play();

        Diver diverController = diver.GetComponent<Diver>();

        UpdateAnimation();

        while (true)
        {
            int leftAmount = diverController.AddOxygene(loadAmount);

            // The tank loses only what the diver accepted. For example, with loadAmount 1 and
            // leftAmount 0 the tank loses 1, while with leftAmount 1 it loses nothing and the loop
            // ends below.
            amount -= loadAmount - leftAmount;

            if (amount <= 0)
            {
                isEmpty = true;
                break;
            }
            
            // A nonzero leftover ends loading while the player is still inside. Load is not
            // cleared here, so only OnTriggerExit2D lets a later entry start loading again.
            if (leftAmount > 0)
            {
                break;
            }

            yield return new WaitForSeconds(loadSpeed);
        }        

        // After any break, loading state, animation and sound are reset as on OnTriggerExit2D.
        isLoading = false;

        UpdateAnimation();

        audioSource.Stop();
    }
}
