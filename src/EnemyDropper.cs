/*
 * Rolls a death drop table and spawns each resulting unit as its own physics pickup. Entries
 * without weights are rolled independently, so several can drop together. Weighted entries form
 * one group from which exactly one is picked. Each pickup is registered with the DropManager when
 * one exists, then scattered upward with a random impulse.
 */
using UnityEngine;
using System.Collections.Generic;

public class EnemyDropper : MonoBehaviour
{
    [Header("Spawn settings")]
    public float scatterForce = 1.2f;
    public Vector2 randomAngleRange = new Vector2(-30, 30);

    public DropTable dropTable;
    public Transform spawnPoint; // opcional

    // Chamar ao morrer
    public void OnDeath()
    {
        // A missing table means no drops at all.
        if (dropTable == null) return;
        List<(LootCrystal item, int amount)> results = RollDrops(dropTable);
        SpawnResults(results);
    }

    List<(LootCrystal item, int amount)> RollDrops(DropTable table)
    {
        var outList = new List<(LootCrystal item, int amount)>();

        // 1) chance independentes
        foreach (var e in table.entries)
        {
            if (!e.useWeight)
            {
                // Example: with dropChancePercent 25, the entry drops when a roll over 0 to 100
                // lands at or below 25, about one time in four; 100 or more always drops.
                float roll = Random.Range(0f, 100f);
                if (roll <= e.dropChancePercent && e.item != null)
                {
                    // The integer Random.Range excludes its maximum, hence the +1. With min 1 and
                    // max 3, the amount is 1, 2 or 3.
                    int amount = Random.Range(e.minAmount, e.maxAmount + 1);
                    outList.Add((e.item, amount));
                }
            }
        }

        // 2) tabela por peso
        var weighted = table.entries.FindAll(x => x.useWeight && x.item != null);
        if (weighted.Count > 0)
        {
            int totalWeight = 0;
            // Negative weights count as zero, so they can never be picked and never shrink the
            // total.
            foreach (var w in weighted) totalWeight += Mathf.Max(0, w.weight);

            if (totalWeight > 0)
            {
                int roll = Random.Range(0, totalWeight);
                int acc = 0;
                foreach (var w in weighted)
                {
                    acc += Mathf.Max(0, w.weight);
                    // Example: weights A=2, B=0, C=3 give a total of 5 and a roll of 0 to 4. The
                    // accumulator reads 2 after A and 5 after C, so rolls 0 to 1 pick A, B is
                    // never picked, and rolls 2 to 4 pick C.
                    if (roll < acc)
                    {
                        int amount = Random.Range(w.minAmount, w.maxAmount + 1);
                        outList.Add((w.item, amount));
                        break; // pega apenas 1 do grupo
                    }
                }
            }
            else if (table.guaranteedAtLeastOne)
            {
                // escolhe algo mesmo assim
                var pick = weighted[Random.Range(0, weighted.Count)];
                // When every weight is zero or below, a guaranteed table picks uniformly among the
                // weighted entries instead.
                int amount = Random.Range(pick.minAmount, pick.maxAmount + 1);
                outList.Add((pick.item, amount));
            }
        }

        // Guaranteed drops come only from weighted entries, so a table of only chance-based
        // entries can still drop nothing.
        if (table.guaranteedAtLeastOne && outList.Count == 0 && weighted.Count > 0)
        {
            var pick = weighted[Random.Range(0, weighted.Count)];
            int amount = Random.Range(pick.minAmount, pick.maxAmount + 1);
            outList.Add((pick.item, amount));
        }

        return outList;
    }

    void SpawnResults(List<(LootCrystal item, int amount)> results)
    {
        foreach (var r in results)
        {
            // An amount of zero or below spawns nothing.
            for (int i = 0; i < r.amount; i++)
                SpawnPickup(r.item);
        }
    }

    void SpawnPickup(LootCrystal item)
    {
        if (item == null || item.pickupPrefab == null) return;

        Transform origin = (spawnPoint ? spawnPoint : this.transform);
        GameObject go = Object.Instantiate(item.pickupPrefab, origin.position, Quaternion.identity);

        Debug.Log($"[EnemyDropper] Tentando registrar drop {go.name}...");

        if (DropManager.Instance != null)
        {
            DropManager.Instance.RegisterDrop(go);   // registra
            Debug.Log("[EnemyDropper] Drop registrado com sucesso!");
        }
        else
        {
            Debug.LogWarning("[EnemyDropper] Nenhum DropManager encontrado na cena!");
        }

        var rb = go.GetComponent<Rigidbody2D>();
        if (rb)
        {
            // scatter leve em 2D
            float angle = Random.Range(randomAngleRange.x, randomAngleRange.y);
            // Rotating the up vector by an angle in the range -30 to 30 aims the pickup within 30
            // degrees of straight up, with an impulse between 0.5 and scatterForce.
            Vector2 dir = Quaternion.Euler(0, 0, angle) * Vector2.up;
            rb.AddForce(dir * Random.Range(0.5f, scatterForce), ForceMode2D.Impulse);
        }
    }
}
