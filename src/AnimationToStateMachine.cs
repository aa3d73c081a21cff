/*
 * Forwards attack start and finish calls to an attack state, and removes the creature on death by
 * preferring the dead state's own cleanup and otherwise destroying the parent object.
 */
using UnityEngine;

public class AnimationToStateMachine : MonoBehaviour
{
    public AttackState attackState;
    public DeadState deadState;
    public MeleeAttackState meleeAttackState;

    PlayerStatus playerStatus;

    void Start()
    {
        playerStatus = PlayerManager.Instance?.CurrentPlayerStatus;
    }

    void TriggerAttack() => attackState.TriggerAttack();

    void FinishAttack() => attackState.FinishAttack();

    void DestroyObject()
    {
        if (deadState != null)
            deadState.DestroySelf();
        else
            Destroy(transform.parent.gameObject);
    }
}
