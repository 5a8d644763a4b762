/*
 * Wraps an enemy prefab, created as its child in Awake, and walks it between checkpoint
 * transforms. Each frame Flip turns the child's x scale toward the next checkpoint. MoveToPosition
 * then sets horizontal velocity from that scale, and within 0.2 units moves on to the following
 * checkpoint in a loop. If the child is gone, the wrapper destroys itself.
 */
using UnityEngine;

public class MovingEnemie : MonoBehaviour
{
    [SerializeField] private GameObject enemiePrefab;
    [SerializeField] private Transform[] checkpoints;
    [SerializeField] private float checkpointDelay;
    [SerializeField] private float speed = 1f;
    [SerializeField] private bool randomStartPosition;
    [SerializeField] private float damage = 0f;
    [SerializeField] private float shield = 0f;
    [SerializeField] private bool kick = false;

    private Enemy enemy;

    private GameObject enemyGameObject;
    [SerializeField]
    private bool handleByPool = true;
    private Rigidbody2D rb2d;
    private Transform enemyTransform;

    /// <summary>
    /// Starts heading to the second checkpoint; a random start places the child between the first
    /// two checkpoints' x.
    /// </summary>
    private int nextCheckpointIndex = 1;
    private float xVelocity;

    private void Awake()
    {
        enemyGameObject = Instantiate(enemiePrefab, transform.position, Quaternion.identity, transform);
        rb2d = enemyGameObject.GetComponent<Rigidbody2D>();
        enemyTransform = enemyGameObject.GetComponent<Transform>();
    }

    private void Start()
    {
        if (randomStartPosition)
        {
            enemyTransform.position = new Vector2(Random.Range(checkpoints[0].position.x, checkpoints[1].position.x), enemyTransform.position.y);
        }
    }

    private void Update()
    {
        if (enemyGameObject)
        {
            // Flip runs before MoveToPosition, so it uses the distance measured on the previous
            // frame; the first frame starts at 0 and flips nothing.
            Flip();
            MoveToPosition();
        }
        else
        {
            Destroy(gameObject);
        }
    }
    
    public bool HandleByPool
    {
        get { return handleByPool; }
    }

    private void MoveToPosition()
    {
        xVelocity = checkpoints[nextCheckpointIndex].position.x - enemyTransform.position.x;

        if (Mathf.Abs(xVelocity) < 0.2f)
        {
            SetNextCheckpoint();
        }

        // Speed is scaled by the signed x scale, e.g. scale -1 and speed 1 give -1, moving left.
        rb2d.velocity = new Vector2(enemyTransform.localScale.x * speed, rb2d.velocity.y);
    }

    private void SetNextCheckpoint()
    {
        nextCheckpointIndex++;

        // With 3 checkpoints, the index goes 1, 2, 0, 1 and so on.
        if (nextCheckpointIndex >= checkpoints.Length)
        {
            nextCheckpointIndex = 0;
        }
    }

    private void Flip()
    {
        Vector3 scale = enemyTransform.localScale;

        if (xVelocity > 0 && scale.x < 0)
        {
            scale.x *= -1;
        }
        else if (xVelocity < 0 && scale.x > 0)
        {
            scale.x *= -1;
        }

        enemyTransform.localScale = scale;
    }
}
