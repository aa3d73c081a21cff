/// <summary>
/// An enemy's attack: StartAttack sets the animator's "attack" bool, the animation's hit frame
/// calls TriggerAttack and its end FinishAttack (through AnimationToStateMachine).
/// </summary>
public class AttackState
{
    protected Entity entity;
    public bool isAttacking;

    public AttackState(Entity entity)
    {
        this.entity = entity;
    }

    public void StartAttack()
    {
        isAttacking = true;
        entity.anim.SetBool("attack", true);
    }

    public virtual void TriggerAttack()
    {
    }

    public void FinishAttack()
    {
        isAttacking = false;
        entity.anim.SetBool("attack", false);
    }
}
