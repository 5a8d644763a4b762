/*
 * Makes a platform collapse once a grounded Diver leaves its trigger: the body turns dynamic so
 * physics moves it, and the object is destroyed two seconds later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BrokenPlatform : MonoBehaviour {

    #region Private Variables ##############################################################
    BoxCollider2D boxCollider;
    Rigidbody2D rb2d;
    /// <summary>
    /// Set on the first qualifying exit, so later exits never start a second destroy coroutine.
    /// </summary>
    bool isBroken;
    #endregion Private Variables ###########################################################

    #region Unity Callbacks ################################################################
    void Awake()
    {
        boxCollider = GetComponent<BoxCollider2D>();
        rb2d = GetComponent<Rigidbody2D>();
    }
    /// <summary>
    /// Fires when a collider leaves this trigger; objects without a Diver component, or a Diver
    /// that is not grounded at that moment, leave the platform intact.
    /// </summary>
    private void OnTriggerExit2D(Collider2D collision)
    {
        var diver = collision.gameObject.GetComponent<Diver>();

        if (isBroken == false && diver != null && diver.IsGrounded == true)
        {
            isBroken = true;
            StartCoroutine(DelayedDestroy());
        }
    }
    #endregion Unity Callbacks #############################################################

    #region Private Methods #################################################################
    IEnumerator DelayedDestroy()
    {
        rb2d.bodyType = RigidbodyType2D.Dynamic;
        yield return new WaitForSeconds(2f);
        Destroy(gameObject);
    }
    #endregion Private Methods #############################################################
}
