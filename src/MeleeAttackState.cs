/*
 * Close-range AttackState whose hit step hands an AttackDetails, built from the entity, to the
 * PlayerStatus of the player collider in reach.
 */
using UnityEngine;

public class MeleeAttackState : AttackState
{
    public MeleeAttackState(Entity entity) : base(entity)
    {
    }

    /// <summary>
    /// Hit frame: the player in reach takes entityData.attackDamage.
    /// </summary>
    public override void TriggerAttack()
    {
        Collider2D player = entity.CheckPlayerInReach();

        if (player != null)
        {
            AttackDetails attackDetails = new AttackDetails();
            attackDetails.damageAmount = entity.entityData.attackDamage;
            // Carries the attacker's position at the moment of the hit, not the player's.
            attackDetails.position = entity.transform.position;
            player.GetComponent<PlayerStatus>().Damage(attackDetails);
        }
    }
}
