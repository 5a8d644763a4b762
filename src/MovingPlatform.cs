/*
 * Spawns the prefab as a child in Awake and moves it each frame toward the current checkpoint at
 * speed units per second, cycling through the checkpoints and wrapping to the first. Start can
 * first place it at a random x between the first two checkpoints. Once the spawned object is
 * destroyed, Update destroys this holder as well.
 */
using UnityEngine;

public class MovingPlatform : MonoBehaviour
{
    [SerializeField]
    private GameObject prefab;
    [SerializeField]
    private Transform[] checkpoints;
    [SerializeField]
    private float speed = 1;
    [SerializeField]
    private float checkpointDelay;
    [SerializeField]
    private bool randomStartPosition;
    [SerializeField]
    private float damage;
    [SerializeField]
    private float shield;
    [SerializeField]
    private bool kick;
    [SerializeField]
    private bool flipAtEnd;
    [SerializeField]
    private bool handleByPool = true;

    private GameObject instantiatedGameObject;
    private Rigidbody2D rb2d;
    private Transform objectTransform;
    /// <summary>
    /// Starts at 1 because the object spawns at this holder's position, so it heads for the second
    /// checkpoint first; at least two checkpoints are needed.
    /// </summary>
    int nextCheckpointIndex = 1;

    private void Awake()
    {
        instantiatedGameObject = Instantiate(prefab, transform.position, Quaternion.identity, transform);
        rb2d = instantiatedGameObject.GetComponent<Rigidbody2D>();
        objectTransform = instantiatedGameObject.GetComponent<Transform>();
    }
    private void Start()
    {
        if (randomStartPosition)
            objectTransform.position = new Vector2(Random.Range(checkpoints[0].position.x, checkpoints[1].position.x), objectTransform.position.y);
    }

    // Update is called once per frame
    void Update()
    {
        if (instantiatedGameObject){
            MoveToPosition();
        }
        else{
            Destroy(gameObject);
        }
    }

    public bool HandleByPool => handleByPool;

    void MoveToPosition()
    {
        Vector2 newPosition = Vector2.MoveTowards(objectTransform.position, checkpoints[nextCheckpointIndex].position, speed * Time.deltaTime);
        objectTransform.position = newPosition;
        // Within 0.2 units counts as arrived; with three checkpoints the target index runs 1, 2,
        // 0, 1, and so on.
        if (Vector2.Distance(checkpoints[nextCheckpointIndex].position, objectTransform.position) < .2f)
        {
            SetNextCheckpoint();
                // Runs on every arrival, not only at the last checkpoint.
                Flip();
        }
    }

    private void SetNextCheckpoint()
    {
        nextCheckpointIndex++;
        if (nextCheckpointIndex >= checkpoints.Length)
        {
            nextCheckpointIndex = 0;
        }
    }

    private void Flip()
    {
        if(!flipAtEnd)
        return;

        // Negating the x scale mirrors the spawned object horizontally.
        var localScale = objectTransform.localScale;
        localScale.x *= -1;
        objectTransform.localScale = localScale;
    }
}
