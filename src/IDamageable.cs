/// <summary>
/// Implementers receive each hit as one AttackDetails value, which holds position and damage
/// together.
/// </summary>
public interface IDamageable
{
    void TakeDamage(AttackDetails attackDetails);
}
