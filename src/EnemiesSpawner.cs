/*
 * Keeps enemies spawned ahead of the player. While the next spawn height is below the player's y
 * plus spawnDistance, it moves that height up by a random gap between the min and max distance. It
 * then takes a prefab from the current level's definition through the object pool and places it at
 * x = 0. Start fills the whole range at once; FixedUpdate adds at most one per physics step.
 */
using UnityEngine;

public class EnemiesSpawner : MonoBehaviour
{
    [SerializeField] private LevelDefinition[] levelEnemies;
    [SerializeField] private Transform enemiesWrapper;
    [SerializeField] private Transform player;

    [SerializeField] private float spawnDistance = 10f;
    [SerializeField] private float nextSpawnedPosition = 10f;
    [SerializeField] private float minEnemiesDistance = 1f;
    [SerializeField] private float maxEnemiesDistance = 3f;

    private LevelManager levelManager;

    private void Awake()
    {
        levelManager = FindObjectOfType<LevelManager>();
    }

    private void Start()
    {
        Initialize();
    }

    private void FixedUpdate()
    {
        if (ShouldCreateEnemie())
        {
            CreateEnemy();
        }
    }

    private void Initialize()
    {
        while (ShouldCreateEnemie())
        {
            CreateEnemy();
        }
    }

    private bool ShouldCreateEnemie()
    {
        if (nextSpawnedPosition < player.position.y + spawnDistance)
        {
            return true;
        }

        return false;
    }

    private void CreateEnemy()
    {
        nextSpawnedPosition += Random.Range(minEnemiesDistance, maxEnemiesDistance);

        Vector2 position = new Vector2(0, nextSpawnedPosition);
        GameObject prefab = NextEnemiePrefab();

        // A null prefab still moves the spawn height up, leaving a gap.
        if (prefab != null)
        {
            GameObject enemyFromPool = ObjectPool.Instance.GetFromPool(prefab);
            enemyFromPool.transform.position = position;
            enemyFromPool.transform.SetParent(enemiesWrapper.transform);
            enemyFromPool.SetActive(true);
        }
    }

    private GameObject NextEnemiePrefab()
    {
        // Level 1 uses element 0; any level past the array's end reuses the last definition.
        return levelEnemies[Mathf.Min(levelManager.Level - 1, levelEnemies.Length - 1)].GetNextRandomGameObject();
    }
}
