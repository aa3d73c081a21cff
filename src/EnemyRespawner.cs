/*
 * Records each active Entity tagged "Enemy" when the scene wakes, and later restores that roster
 * through RespawnEnemies: enemies that have been destroyed are re-created from Resources/Enemies,
 * while surviving ones are moved back and healed. Registration happens in Awake so the snapshot is
 * taken before gameplay removes anything.
 */
using UnityEngine;
using System.Collections.Generic;

public class EnemyRespawner : MonoBehaviour
{
    public List<EnemyData> enemiesToRespawn = new List<EnemyData>();

    [System.Serializable]
    public class EnemyData
    {
        public string enemyPrefabName; // Nome do prefab na pasta Resources
        public Vector3 spawnPosition;
        public Quaternion spawnRotation;
        [HideInInspector] public GameObject currentInstance; 
    }

    private void Awake()
    {
        RegisterEnemiesInScene();
    }

    private void RegisterEnemiesInScene()
    {
        // FindObjectsOfType skips inactive objects, so enemies disabled at load are not recorded.
        Entity[] enemies = FindObjectsOfType<Entity>();

        foreach (Entity enemy in enemies)
        {
            if(enemy.CompareTag("Enemy")){
                // Removing "(Clone)" lets a scene instance named "Bat(Clone)" map back to the
                // prefab path "Enemies/Bat".
                EnemyData enemyData = new EnemyData
                {
                    enemyPrefabName = enemy.name.Replace("(Clone)", ""),
                    spawnPosition = enemy.transform.position,
                    spawnRotation = enemy.transform.rotation,
                    currentInstance = enemy.gameObject
                };

                enemiesToRespawn.Add(enemyData);
            }
        }
    }

    public void RespawnEnemies()
    {
        foreach (var enemyData in enemiesToRespawn)
        {
            // Unity's overloaded equality reports destroyed objects as null, so this branch
            // catches enemies that were killed and destroyed.
            if (enemyData.currentInstance == null) // Se o inimigo foi apagado, recrie
            {
                GameObject enemyPrefab = Resources.Load<GameObject>("Enemies/" + enemyData.enemyPrefabName);

                if (enemyPrefab == null)
                {
                    // currentInstance stays null here, so every later call tries the load again.
                    Debug.LogError("Prefab '" + enemyData.enemyPrefabName + "' não encontrado em Resources/Enemies!");
                }
                else
                {
                    GameObject newInstance = Instantiate(enemyPrefab, enemyData.spawnPosition, enemyData.spawnRotation);
                    // Storing the new instance makes the next call reset it instead of spawning a
                    // duplicate.
                    enemyData.currentInstance = newInstance;
                }
            }
            else
            {
                // Reseta posição e estado
                enemyData.currentInstance.transform.position = enemyData.spawnPosition;
                enemyData.currentInstance.transform.rotation = enemyData.spawnRotation;

                Entity entityComponent = enemyData.currentInstance.GetComponent<Entity>();
                // Clearing isDead and refilling health to maxHealth revives an enemy that still
                // exists.
                entityComponent.entityData.isDead = false;
                entityComponent.currentHealth = entityComponent.entityData.maxHealth;
            }
        }
    }
}
