using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps one scene-wide list of dropped objects so that ClearAllDrops can destroy them together.
/// Crystal drops register in Start and unregister in OnDestroy.
/// </summary>
public class DropManager : MonoBehaviour
{
    public static DropManager Instance { get; private set; }

    private List<GameObject> activeDrops = new List<GameObject>();

    void Awake()
    {
        // A second DropManager destroys its own GameObject and leaves the first Instance in place.
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
            return;
        }
        Instance = this;
    }

    public void RegisterDrop(GameObject drop)
    {
        if (!activeDrops.Contains(drop))
        {
            activeDrops.Add(drop);
            Debug.Log("[DropManager] Registrado: " + drop.name);
        }
    }

    public void UnregisterDrop(GameObject drop)
    {
        if (activeDrops.Contains(drop))
        {
            activeDrops.Remove(drop);
        }
    }

    public void ClearAllDrops()
    {
        Debug.Log($"[DropManager] Limpando {activeDrops.Count} drops...");
        // Destroy is deferred to the end of the frame, so the resulting UnregisterDrop calls don't
        // change the list during this loop; already-destroyed entries test equal to null.
        foreach (var d in activeDrops)
        {
            if (d != null)
            {
                Destroy(d);
            }
        }
        activeDrops.Clear();
    }
}
