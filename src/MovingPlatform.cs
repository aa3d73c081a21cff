/*
 * Parents a player who touches the platform to it so they ride along, and on contact end unparents
 * them and has PlayerManager restore their persistent root parent.
 */
using UnityEngine;

public class MovingPlatform : MonoBehaviour
{
    private void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.gameObject.CompareTag("Player"))
        {
            collision.transform.SetParent(transform);
        }
    }
    private void OnCollisionExit2D(Collision2D collision)
    {
        if (collision.gameObject.CompareTag("Player"))
        {
            collision.transform.SetParent(null);
            if (PlayerManager.Instance != null)
            {
                PlayerManager.Instance.RestorePersistentRootParent(collision.gameObject);
            }
        }
    }
}
