using UnityEngine;

public class EnemyDamage : MonoBehaviour
{
    public PlayerStatus playerStatus;
    public float damage = 2f;
    public bool isBoss;

    // Start is called before the first frame update
    void Start()
    {
        playerStatus = PlayerManager.Instance?.CurrentPlayerStatus;
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        // Stealth is tested before the tag, so a non-boss ignores every collision while the player
        // is stealthed; the 0.5 distance only gates the log.
        if(playerStatus.isStealthed && !this.isBoss) // Se não for boss, é imune ao dano no estado de esquiva
        {
            if(Vector2.Distance(transform.position, collision.transform.position) < 0.5f) //evitar que a esquiva ative por causa de qualquer hit
            {
                Debug.Log("Esquiva!");
            }
            return; // Retorna aki se o player estiver no stealth
        }

        else if (collision.gameObject.tag == "Player"){
            playerStatus.TakeDamage(damage, transform.position);
        }
    }
}
