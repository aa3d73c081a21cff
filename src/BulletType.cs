/// <summary>
/// Carries one hit's position and damage amount, and lists crystal colours plus an All value.
/// </summary>
public struct AttackDetails
{
    public UnityEngine.Vector2 position;
    public float damageAmount;
}

public enum CrystalType 
{
    Green,
    Red,
    Orange,
    Blue,
    All
}
