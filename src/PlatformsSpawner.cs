/*
 * Builds the level upward ahead of the player. Whenever the next spawn height is less than
 * spawnDistance above the player, it instantiates a prefab from the current level's definition and
 * places it at that height. Start fills the initial range in one loop, and after that FixedUpdate
 * adds at most one prefab per physics step. Plain platforms get a random x from their own position
 * points, plus power-ups and grass at each power-up point. Groups are placed at x 0 and push the
 * next height up by their own height. Vertical spacing starts at platformDistanceMin and grows by
 * platformDistanceSpeed each second until it reaches platformDistanceMax.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PlatformsSpawner : MonoBehaviour
{
    [SerializeField]
    private int oxygenDelay = 5; // After how many plathorms oxygen appear

    [SerializeField]
    private int grassDensity = 10;

    [SerializeField]
    private int bubblesHolderDensity = 5;

    [SerializeField]
    private int bubblesHolderFrom = 200; // After how many platforms starts bubbles holder appear (if oxygen is not on a platform)

    [SerializeField]
    private int powerUpsDensity = 10;

    [SerializeField]
    private float spawnDistance = 10f; // Distance between spawned poin and character (when to generete a new platform top)

    [SerializeField]
    private float nextSpawnedPosition = -3f;

    [SerializeField]
    private float platformDistanceMin = 2f;

    [SerializeField]
    private float platformDistanceMax = 2f;

    [SerializeField]
    private float platformDistanceSpeed = 0.02f; // Distances between platform poins increases

    [SerializeField]
    private LevelDefinition[] levelPlatforms;

    [SerializeField]
    private Transform platformsWrapper;

    [SerializeField]
    private Transform player;

    [SerializeField]
    private GameObject oxygenPrefab;

    [SerializeField]
    private GameObject grassPrefab;

    [SerializeField]
    private GameObject bubblesHolderPrefab;

    [SerializeField]
    private GameObject[] powerUpsPrefabs;

    private LevelManager levelManager;

    private float platformDistance;

    private int platformsCount;
    
    private int lastPositionIndex;

    private int nextOxygenDelay;

    void Awake()
    {
        levelManager = FindObjectOfType<LevelManager>();
    }

    void Start()
    {
        platformDistance = platformDistanceMin;

        nextOxygenDelay = oxygenDelay;

        // platformDistance must be set before Initialize runs. At zero spacing, the loop could
        // repeat without ever raising nextSpawnedPosition.
        Initialize();

        StartCoroutine(IncrementPlatformDistance());
    }

    void FixedUpdate()
    {
        if (ShouldCreatePlatform())
        {
            CreatePlatform();
        }
    }

    void Initialize()
    {
        while (ShouldCreatePlatform())
        {
            CreatePlatform();
        }
    }

    bool ShouldCreatePlatform()
    {
        if (nextSpawnedPosition < player.position.y + spawnDistance)
        {
            return true;
        }
        
        return false;
    }

    void CreatePlatform()
    {
        // The height advances before placement. With the default field values, the first platform
        // lands at -3 + 2 = -1.
        nextSpawnedPosition += platformDistance; // Set new spawn position for a new platform
        
        // Spawn platform

        GameObject gameObject = Instantiate(NextPlatformPrefab());
        
        // A prefab can carry several of these components, and each one found is handled.
        // platformsCount still grows only once per prefab.
        if (gameObject != null)
        {
            Platform platform = gameObject.GetComponent<Platform>();

            if (platform != null)
            {
                HandlePlatform(platform);
            }

            PlatformGroup platformGroup = gameObject.GetComponent<PlatformGroup>();

            if (platformGroup != null)
            {
                HandlePlatformGroup(platformGroup);
            }

            MovingPlatform movingPlatform = gameObject.GetComponent<MovingPlatform>();

            if (movingPlatform != null)
            {
                HandleMovingPlatform(movingPlatform);
            }

            platformsCount++;
        }
    }

    GameObject NextPlatformPrefab()
    {
        // Level is treated as 1-based, and levels past the array reuse the last definition. For
        // example, Level 5 with 3 definitions uses index 2.
        return levelPlatforms[Mathf.Min(levelManager.Level - 1, levelPlatforms.Length - 1)].GetNextRandomGameObject();
    }

    void HandlePlatform(Platform platform)
    {
        // Only the x of the chosen point is used; y is always the current spawn height.
        Vector2 position = new Vector2(PlatformsPositions.NextPosition(platform.Positions).x, nextSpawnedPosition);

        platform.gameObject.transform.position = position;

        platform.gameObject.transform.parent = platformsWrapper;

        // Each power-up point may get both a power-up and grass, and both are parented to the
        // platform.
        foreach (Transform powerUpPoint in platform.PowerUpPositions())
        {
            CreatePowerUp(powerUpPoint.position, platform.gameObject.transform);
            CreateGrass(powerUpPoint.position, platform.gameObject.transform);
        }
    }

    void HandlePlatformGroup(PlatformGroup platformGroup)
    {
        Vector2 position = new Vector2(0, nextSpawnedPosition);

        platformGroup.gameObject.transform.position = position;

        platformGroup.gameObject.transform.parent = platformsWrapper;

        // The group's height is added on top of the spacing already applied in CreatePlatform.
        nextSpawnedPosition += platformGroup.GroupHeight;
    }

    void HandleMovingPlatform(MovingPlatform movingPlatform)
    {
        Vector2 position = new Vector2(0, nextSpawnedPosition);

        movingPlatform.gameObject.transform.position = position;

        movingPlatform.gameObject.transform.parent = platformsWrapper;
    }

    void CreatePowerUp(Vector2 position, Transform parent)
    {
        // The oxygen countdown runs per power-up point, not per platform. With oxygenDelay 5,
        // every fifth point gets oxygen whatever the random rolls are.
        nextOxygenDelay--;

        if (nextOxygenDelay <= 0)
        {
            Instantiate(oxygenPrefab, position, Quaternion.identity, parent);

            nextOxygenDelay = oxygenDelay;

            return;
        }

        // The integer Random.Range(0, 100) yields 0 to 99, so a density of 5 is a 5% chance.
        // Bubble holders are only rolled after bubblesHolderFrom platforms, and when chosen they
        // take the place of the other power-ups.
        if (platformsCount > bubblesHolderFrom && Random.Range(0, 100) < bubblesHolderDensity)
        {
            Instantiate(bubblesHolderPrefab, position, Quaternion.identity, parent);

            return;
        }

        if (Random.Range(0, 100) < powerUpsDensity)
        {
            int index = Random.Range(0, powerUpsPrefabs.Length);

            Instantiate(powerUpsPrefabs[index], position, Quaternion.identity, parent);
        }
    }

    void CreateGrass(Vector2 position, Transform parent)
    {
        // Grass is kept when the roll is at most grassDensity, so a density of 10 passes 11 of the
        // 100 outcomes.
        if (Random.Range(0, 100) > grassDensity)
        {
            return;
        }

        position.x += Random.Range(-0.5f, 0.5f);

        Instantiate(grassPrefab, position, Quaternion.identity, parent);
    }

    IEnumerator IncrementPlatformDistance()
    {
        // The loop ends once the distance reaches or passes the maximum. With the default min and
        // max both at 2, the spacing never grows.
        while (platformDistance < platformDistanceMax)
        {
            platformDistance += platformDistanceSpeed;

            yield return new WaitForSeconds(1);
        }
    }
}
