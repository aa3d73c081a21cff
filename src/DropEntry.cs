/*
 * One DropTable row: an item, its percent chance or weight, and an amount range.
 */
using UnityEngine;
using System;

[Serializable]
public class DropEntry
{
    public LootCrystal item;
    public bool useWeight;

    [Range(0f, 100f)] public float dropChancePercent = 10f;
    public int minAmount = 1;
    public int maxAmount = 1;

    public int weight = 1;
}
