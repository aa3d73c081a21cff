using UnityEngine;

public class BossFlip : MonoBehaviour
{
    public Transform player;
    public Transform pointA;
    public Transform pointB;

    public Vector2 currentTarget;
    public bool canFlip;

    // Flip check
    public int facingDirection = -1;

    public BossStatus bossStatus;

    public bool isFlipped;

    private void Start()
    {
        // Inicia a rotina de espera
        StartCoroutine(WaitForPlayerAndBoss());
    }

    /// <summary>
    /// Polls once per frame until both the player and the boss exist, so scene objects may spawn
    /// late.
    /// </summary>
    System.Collections.IEnumerator WaitForPlayerAndBoss()
    {
        // Espera o player ser encontrado
        while (player == null)
        {
            GameObject playerObj = GameObject.FindWithTag("Player");

            if (playerObj != null)
                player = playerObj.transform;

            yield return null;
        }

        // Espera o boss ser encontrado
        while (bossStatus == null)
        {
            GameObject bossObj = GameObject.FindWithTag("Boss");

            if (bossObj != null)
                bossStatus = bossObj.GetComponent<BossStatus>();

            yield return null;
        }
    }

    public void LookAtPlayer()
    {
        // Before bossStatus is found this dereference throws, so LookAtPlayer must not be called
        // too early.
        if (bossStatus.bossActive == false)
        {
            return;

        }
        // While flipping is allowed and the boss is not enraged, it faces the patrol target;
        // otherwise it faces the player.
        if (canFlip == true && bossStatus.isEnraged == false)
        {
            LookAtTarget(currentTarget, transform);
        }

        else if (player.position.x > transform.position.x && transform.localScale.x > 0)
        {
            Flip();
        }

        else if (player.position.x < transform.position.x && transform.localScale.x < 0)
        {
            Flip();
        }
    }

    public void EnableFlip()
    {
        canFlip = true;
    }
    public void DisableFlip()
    {
        canFlip = false;
    }

    public void Flip()
    {
        // facingDirection is kept in step with the sign of the scale so other code can read the
        // direction without the transform.
        facingDirection *= -1;
        Vector3 localScale = transform.localScale;
        localScale.x *= -1;
        transform.localScale = localScale;
    }


    /// <summary>
    /// Changes only the scale, so BossFlip.facingDirection is not updated here and can drift from
    /// the real direction.
    /// </summary>
    public void LookAtTarget(Vector2 target, Transform boss)
    {
        // Se o alvo estiver à direita do boss e o boss estiver virado pra esquerda -> flip
        if (target.x > boss.position.x && boss.localScale.x > 0)
        {
            Vector3 scale = boss.localScale;
            scale.x *= -1;
            boss.localScale = scale;
        }
        // Se o alvo estiver à esquerda do boss e o boss estiver virado pra direita -> flip
        else if (target.x < boss.position.x && boss.localScale.x < 0)
        {
            Vector3 scale = boss.localScale;
            scale.x *= -1;
            boss.localScale = scale;
        }
    }
}
