/*
 * Hands the level's spawn point to GameManager at start, which also resets the checkpoint.
 */
using UnityEngine;

public class LevelManager : MonoBehaviour
{
    public Transform levelSpawnPoint;

    private void Start()
    {
        GameManager.Instance.SetSpawnPoint(levelSpawnPoint);
    }
}
