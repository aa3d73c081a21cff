using UnityEngine;

/// <summary>
/// Persistent singleton that holds the current player for hazards, enemies and respawn. A
/// duplicate created on a later scene load destroys itself.
/// </summary>
public class PlayerManager : MonoBehaviour
{
    public static PlayerManager Instance;

    public GameObject CurrentPlayer { get; private set; }
    public PlayerStatus CurrentPlayerStatus { get; private set; }

    void Awake()
    {
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
            return;
        }

        Instance = this;
        DontDestroyOnLoad(gameObject);
    }

    /// <summary>
    /// The player already registered stays while it exists, so a later scene's duplicate, which
    /// registers before PlayerMovement.Awake destroys it, is ignored.
    /// </summary>
    public void RegisterPlayer(PlayerStatus status)
    {
        if (CurrentPlayerStatus != null && CurrentPlayerStatus != status) return;

        CurrentPlayerStatus = status;
        CurrentPlayer = status.gameObject;
    }

    /// <summary>
    /// Called once a moving platform lets the player go: back at the root of the active scene, it
    /// is kept across scene loads again.
    /// </summary>
    public void RestorePersistentRootParent(GameObject player)
    {
        DontDestroyOnLoad(player);
    }
}
