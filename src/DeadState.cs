using UnityEngine;

/// <summary>
/// An enemy's death: Enter marks it dead and plays the death animation, whose last event
/// (through AnimationToStateMachine) calls DestroySelf.
/// </summary>
public class DeadState
{
    private Entity entity;

    public DeadState(Entity entity)
    {
        this.entity = entity;
    }

    public void Enter()
    {
        entity.entityData.isDead = true;
        entity.anim.SetBool("dead", true);
    }

    public void DestroySelf()
    {
        entity.GetComponent<EnemyDropper>().OnDeath();
        Object.Destroy(entity.gameObject);
    }
}
