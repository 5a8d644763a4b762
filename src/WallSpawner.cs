/*
 * Stacks wall segments one unit apart at x = 0 ahead of the player. Start fills up to
 * spawnDistance above the player, and FixedUpdate adds at most one per physics step. Starting from
 * -6, the first wall goes at y = -5.
 */
using UnityEngine;

public class WallSpawner : MonoBehaviour
{
    [SerializeField] private GameObject wallPrefab;
    [SerializeField] private Transform wallWrapper;
    [SerializeField] private Transform player;

    [SerializeField] private float spawnDistance = 10f;
    [SerializeField] private float nextSpawnedPosition = -6f;

    private void Start()
    {
        Initialize();
    }

    private void FixedUpdate()
    {
        if (ShouldCreate())
        {
            Create();
        }
    }

    private void Initialize()
    {
        while (ShouldCreate())
        {
            Create();
        }
    }

    private bool ShouldCreate()
    {
        if (nextSpawnedPosition < player.position.y + spawnDistance)
        {
            return true;
        }

        return false;
    }

    private void Create()
    {
        nextSpawnedPosition += 1;

        Vector2 position = new Vector2(0, nextSpawnedPosition);

        Instantiate(wallPrefab, position, Quaternion.identity, wallWrapper);
    }
}
