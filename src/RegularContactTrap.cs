/*
 * While the player stays inside the trigger, it deals damage on entry and then again every
 * damageInterval seconds. The player comes from PlayerManager at Start, and stealth is checked
 * only on entry.
 */
using UnityEngine;

public class RegularContactTrap : MonoBehaviour
{
    public int damage = 1;
    public float damageInterval = 1f;

    private bool playerInside = false;
    public PlayerStatus playerStatus;

    private void Start()
    {
        playerStatus = PlayerManager.Instance?.CurrentPlayerStatus;
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.CompareTag("Player"))
        {
            playerInside = true;
            StopAllCoroutines(); // a damage loop from an earlier entry does not run beside the new one

            if (playerStatus != null && !playerStatus.isStealthed)
            {
                StartCoroutine(ApplyDamageOverTime());
            }
        }
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.CompareTag("Player"))
        {
            playerInside = false;
        }
    }

    private System.Collections.IEnumerator ApplyDamageOverTime()
    {
        // Checked before each hit, so after leaving, dying or losing the player at most the
        // current wait finishes; e.g. interval 1 hits at entry and again one second later.
        while (playerInside && playerStatus != null && !playerStatus.dead)
        {
            playerStatus.TakeDamage(damage, transform.position);
            yield return new WaitForSeconds(damageInterval);
        }
    }
}
