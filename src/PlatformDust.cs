/*
 * Spawns dust particles 0.45 units below a diver when that diver leaves this trigger while
 * grounded. Any other collider that leaves is ignored.
 */
using UnityEngine;

public class PlatformDust : MonoBehaviour
{
    [SerializeField]
    private ParticleSystem dustParticle;

    private void OnTriggerExit2D(Collider2D collision) 
    {        
        Diver diver = collision.gameObject.GetComponent<Diver>();

        if (diver && diver.IsGrounded)
        {
            Vector2 dustPosition = collision.gameObject.transform.position;
            
            dustPosition.y -= 0.45f;

            Instantiate(dustParticle, dustPosition, Quaternion.identity);
        }
    }
}
