/// <summary>
/// Implementers receive a freeze request with a float duration; the interface sets no units.
/// </summary>
public interface IFreezable 
{
    void Freeze(float duration);
}
