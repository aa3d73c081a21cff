using UnityEngine;

/// <summary>
/// Counts the crystals the player collects, one count per colour, and pays crystal costs.
/// </summary>
public class PlayerCrystalController : MonoBehaviour
{
    // Uma contagem por cor; All é o último valor do enum e não tem contagem própria
    private int[] crystalCounts = new int[(int)CrystalType.All];

    private PlayerSound playerSound;

    private void Awake()
    {
        playerSound = GetComponent<PlayerSound>();
    }

    /// <summary>
    /// All gives the total of every colour.
    /// </summary>
    public int GetCrystalCount(CrystalType type)
    {
        if (type != CrystalType.All)
            return crystalCounts[(int)type];

        int total = 0;
        foreach (int count in crystalCounts)
            total += count;
        return total;
    }

    /// <summary>
    /// Spends amount crystals and returns true, or spends nothing and returns false when there are
    /// not enough. All takes them from the colours in enum order.
    /// </summary>
    public bool UseCrystals(CrystalType type, int amount)
    {
        if (GetCrystalCount(type) < amount) return false;

        if (type != CrystalType.All)
        {
            crystalCounts[(int)type] -= amount;
            return true;
        }

        for (int i = 0; amount > 0; i++)
        {
            int taken = System.Math.Min(crystalCounts[i], amount);
            crystalCounts[i] -= taken;
            amount -= taken;
        }
        return true;
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        Crystal crystal = collision.GetComponent<Crystal>();
        if (crystal != null)
        {
            crystalCounts[(int)crystal.crystalType]++;
            playerSound.PlaySound(playerSound.collectCrystalSound);
            // O DropManager pula o drop destruído ao limpar
            Destroy(crystal.gameObject);
        }
    }
}
