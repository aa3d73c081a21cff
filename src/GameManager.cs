/*
 * A persistent singleton that tracks where the player respawns and which cutscenes have played. On
 * each scene load it finds the player, boss and level spawn point again, then respawns the player.
 * Respawning moves the player to the latest checkpoint or spawn, resets player and boss stats,
 * respawns enemies and, after the first time, clears drops. SetSpawnPoint also moves the
 * checkpoint to the same spot, while SetCheckpoint moves only the checkpoint. The played-cutscene
 * set survives scene loads because the object is kept across them.
 */
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Rendering.Universal;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.Collections.Generic;

public class GameManager : MonoBehaviour
{
    public static GameManager Instance;

    /// <summary>
    /// firstRespawnDone keeps the very first respawn from clearing drops.
    /// </summary>
    [Header("Spawn e Checkpoints")]
    private bool firstRespawnDone = false;
    public Transform spawnPoint;        // Spawn inicial do level
    public Transform currentCheckpoint; // Último checkpoint ativado

    /// <summary>
    /// Positions are copied when set, because Vector3 is a struct, so moving the transform later
    /// does not change where the player respawns.
    /// </summary>
    private Vector3 spawnPosition;           // Spawn inicial (Vector3)
    private Vector3 currentCheckpointPosition; // Último checkpoint (Vector3)
    private bool hasSpawnPosition = false;
    private bool hasCheckpointPosition = false;

    private GameObject player;
    private PlayerStatus playerStatus;
    public GameObject playerStatsUI;

    private GameObject boss;

    public EnemyRespawner enemyRespawner;

    private void Awake()
    {
        // A copy arriving with a later scene is destroyed and returns before subscribing to
        // sceneLoaded, so only the surviving instance handles scene loads.
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
            return;
        }

        Instance = this;
        DontDestroyOnLoad(gameObject);

        // Looks for the stats UI under this object, first by the fixed path and then by name among
        // all descendant RectTransforms, inactive ones included.
        if (playerStatsUI == null)
        {
            Transform statsTransform = transform.Find("UI/PlayerStatsUI");
            if (statsTransform != null)
            {
                playerStatsUI = statsTransform.gameObject;
            }
            else
            {
                RectTransform[] all = GetComponentsInChildren<RectTransform>(true);
                foreach (RectTransform r in all)
                {
                    if (r.name == "PlayerStatsUI")
                    {
                        playerStatsUI = r.gameObject;
                        break;
                    }
                }
            }
        }

        SceneManager.sceneLoaded += OnSceneLoaded;
    }

    private void Start()
    {
        FindSceneObjects();

        if (spawnPoint != null)
        {
            SetSpawnPoint(spawnPoint);
        }

        RespawnPlayer();
    }

    private void OnDestroy()
    {
        SceneManager.sceneLoaded -= OnSceneLoaded;
    }

    private void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        // FindSceneObjects may set a spawn from a LevelManager, the Fase 1 branch below overrides
        // it, and the respawn uses whichever was set last.
        FindSceneObjects();

        if (player != null)
        {
            playerStatus = player.GetComponent<PlayerStatus>();
        }
        else
        {
            playerStatus = null;
        }

        if (playerStatsUI == null)
        {
            Transform statsTransform = transform.Find("UI/PlayerStatsUI");
            if (statsTransform != null)
            {
                playerStatsUI = statsTransform.gameObject;
            }
        }

        if (scene.name == "Fase 1")
        {
            GameObject springSpawnPoint = GameObject.Find("[Spring]_SpawnPoint");
            SetSpawnPoint(springSpawnPoint.transform);

            if (playerStatsUI != null)
            {
                playerStatsUI.SetActive(true);
            }
        }

        RespawnPlayer();
    }

    private void FindSceneObjects()
    {
        player = GameObject.FindWithTag("Player");
        boss = GameObject.FindWithTag("Boss");
        playerStatus = PlayerManager.Instance?.CurrentPlayerStatus;

        LevelManager levelManager = FindObjectOfType<LevelManager>();
        if (levelManager != null && levelManager.levelSpawnPoint != null)
        {
            SetSpawnPoint(levelManager.levelSpawnPoint);
        }
    }

    public void SetSpawnPoint(Transform newSpawn)
    {
        // Null is ignored, which leaves the previous spawn and checkpoint in place.
        if (newSpawn == null) return;

        spawnPoint = newSpawn;
        spawnPosition = newSpawn.position;
        hasSpawnPosition = true;

        // A new spawn also becomes the checkpoint, so any earlier checkpoint is dropped.
        currentCheckpoint = newSpawn;
        currentCheckpointPosition = newSpawn.position;
        hasCheckpointPosition = true;
    }

    public void SetCheckpoint(Transform checkpoint)
    {
        if (checkpoint == null) return;

        currentCheckpoint = checkpoint;
        currentCheckpointPosition = checkpoint.position;
        hasCheckpointPosition = true;
    }

    public void RespawnPlayer()
    {
        // Does nothing when the last FindSceneObjects found no Player-tagged object.
        if (player == null) return;

        // Garante que o jogador existe
        if (player == null)
            player = GameObject.FindWithTag("Player");

        if (player == null)
        {
            Debug.LogWarning("[GameManager] RespawnPlayer chamado mas nenhum Player encontrado na cena.");
            return;
        }

        Vector3 targetPos;
        // The checkpoint wins over the spawn. After SetSpawnPoint(A) and then SetCheckpoint(B),
        // the player goes to B.
        if (hasCheckpointPosition)
        {
            targetPos = currentCheckpointPosition;
        }
        else if (hasSpawnPosition)
        {
            targetPos = spawnPosition;
        }
        else
        {
            Debug.LogWarning("[GameManager] Nenhum checkpoint ou spawnPosition definido; mantendo posição atual do Player.");
            return;
        }

        player.transform.position = targetPos;

        if (playerStatus != null)
        {
            playerStatus.ResetStats();
        }

        // Drops are kept on the first respawn in this object's life and cleared on every later
        // one.
        if (firstRespawnDone)
        {
            DropManager.Instance?.ClearAllDrops();
        }
        else
        {
            firstRespawnDone = true;
        }

        enemyRespawner = FindObjectOfType<EnemyRespawner>();
        if (enemyRespawner != null)
        {
            enemyRespawner.RespawnEnemies();
        }

        // The boss reference is cached and is searched for again only while it is null.
        if (boss == null)
        {
            boss = GameObject.FindWithTag("Boss");
        }
        if (boss != null)
        {
            BossStatus bossStatus = boss.GetComponent<BossStatus>();
            if (bossStatus != null)
            {
                bossStatus.ResetBoss();
            }
        }
    }

    /// <summary>
    /// Holds the IDs of cutscenes already shown. Add ignores duplicates, and ClearCutscenes empties
    /// the set.
    /// </summary>
    HashSet<string> playedCutscenes = new HashSet<string>();

    public bool HasPlayed(string cutsceneID)
    {
        return playedCutscenes.Contains(cutsceneID);
    }

    public void MarkPlayed(string cutsceneID)
    {
        playedCutscenes.Add(cutsceneID);
    }

    public void ClearCutscenes()
    {
        playedCutscenes.Clear();
    }
}
