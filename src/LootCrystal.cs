using UnityEngine;

/// <summary>
/// Asset describing one crystal type; EnemyDropper only spawns it when pickupPrefab is set.
/// </summary>
[CreateAssetMenu(menuName="Loot/Crystal")]
public class LootCrystal : ScriptableObject
{
    public string itemName;
    public GameObject pickupPrefab; // referência ao prefab no mundo
    public Sprite icon;             // opcional para lootbox UI
    public int id;                  // opcional para lootbox UI
    public bool stackable = true;   // opcional, sem uso agora
}
