/*
 * A one-shot object: the first diver to enter the trigger disables it, whatever the diver's
 * direction. Only a diver moving upward also gets points, a bounce and a WOW label. The label is
 * placed 0.4 units up and removed after two seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class WOW : MonoBehaviour
{
    [SerializeField]
    private int points = 10;

    [SerializeField]
    private float jumpSpeed = 350;

    [SerializeField]
    private GameObject WOWPrefab;
    
    private bool isActive = true;

    private Animator animator;

    private BoxCollider2D boxCollider2D;

    void Awake()
    {
        animator = GetComponent<Animator>();

        boxCollider2D = GetComponent<BoxCollider2D>();
    }

    void OnTriggerEnter2D(Collider2D collision)
    {
        if (!isActive)
        {
            return;
        }

        Diver diver = collision.GetComponent<Diver>();

        if (!diver)
        {
            return;
        }

        Disable();

        if (diver.VelocityY > 0)
        {
            diver.AddPoints(points);

            diver.Jump(jumpSpeed);

            StartCoroutine(ShowWOW());
        }
    }

    IEnumerator ShowWOW()
    {
        GameObject wow = Instantiate(WOWPrefab, transform);

        wow.transform.localPosition = new Vector2(0, 0.4f);

        yield return new WaitForSeconds(2);

        Destroy(wow);
    }

    public void Disable()
    {
        // Disable is public and can be called from outside; this check makes repeat calls do
        // nothing.
        if (!isActive)
        {
            return;
        }

        // After 0.2 seconds, the trigger becomes a solid collider on the "Platform" layer.
        StartCoroutine(ChangeCollider());

        isActive = false;

        animator.SetTrigger("Disable");
    }

    IEnumerator ChangeCollider()
    {
        yield return new WaitForSeconds(0.2f);

        boxCollider2D.isTrigger = false;

        gameObject.layer = LayerMask.NameToLayer("Platform");
    }
}
