/*
 * Destroys any object that enters this trigger carrying one of five tags: Platform, Bubble,
 * PowerUp, Environment or Enemy. Objects with any other tag pass through untouched.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Analytics;

public class ObjectDestroyer : MonoBehaviour {

    #region Unity Callbacks ################################################################
    void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.CompareTag("Platform") ||
            collision.CompareTag("Bubble") ||
            collision.CompareTag("PowerUp") ||
            collision.CompareTag("Environment") ||
            collision.CompareTag("Enemy"))
        {
            Destroy(collision.gameObject);
        }
    }
    #endregion Unity Callbacks #############################################################

}
