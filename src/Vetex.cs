/*
 * Bounces any diver that enters this trigger while moving upward, using jumpSpeed. It awards
 * points at this position at most once per 0.2 seconds, but the bounce itself is not throttled.
 * The cached WaitForSeconds is reused by every reset.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Vetex : MonoBehaviour
{
    [SerializeField]
    private float jumpSpeed = 350f;

    [SerializeField]
    private int points = 1;

    private bool canAddScore = true;

    private WaitForSeconds wait = new WaitForSeconds(0.2f);

    void OnTriggerEnter2D(Collider2D collision)
    {
        Diver diver = collision.gameObject.GetComponent<Diver>();

        if (diver != null && diver.VelocityY > 0)
        {
            diver.Jump(jumpSpeed);

            if (canAddScore)
            {
                diver.AddPoints(points, transform.position);

                canAddScore = false;

                StartCoroutine(ResetAddScore());
            }
        }
    }

    IEnumerator ResetAddScore()
    {
        yield return wait;

        canAddScore = true;
    }
}
