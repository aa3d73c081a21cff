/*
 * Editor-created asset grouping DropEntry rows with a guaranteedAtLeastOne flag.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "Loot/DropTable")]
public class DropTable : ScriptableObject
{
    public List<DropEntry> entries = new();
    public bool guaranteedAtLeastOne = false;
}
