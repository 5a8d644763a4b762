/*
 * Places leaderboard players' names along the right edge of the view, at the heights of their
 * distance scores, as the camera climbs. Start subscribes to "ScoresLoaded" and requests the
 * top-distance board, and OnScoresLoaded stores that board in a static array. Each FixedUpdate
 * keeps this object at the camera's x. It then walks the array forward from lastIndex and shows
 * entries that come within prerenderDistance above the camera.
 */
using UnityEngine;

public class TopDistancePlayers : MonoBehaviour
{
    [SerializeField]
    private Transform cameraTransform;

    [SerializeField]
    private GameObject playerNameTextPrefab;
    
    [SerializeField]
    private float minDistance;

    [SerializeField]
    private float startDistance;

    [SerializeField]
    private float prerenderDistance;

    private bool isScoreLoaded;

    private static UserScore[] userScore;

    private float x;

    private float lastMaxY;

    private int lastIndex;
    
    void Start()
    {
        // This is half the orthographic view width minus a small inset, which puts labels at the
        // right edge in local x.
        x = Camera.main.orthographicSize * Camera.main.aspect - 0.05f;

        EventManager.AddListener("ScoresLoaded", OnScoresLoaded);

        GameServices.LoadScores(Constants.TopDistanceReachedId);
    }

    void OnDestroy()
    {
        EventManager.RemoveListener("ScoresLoaded", OnScoresLoaded);
    }

    void FixedUpdate()
    {
        FollowTheCamera();

        ShowPlayers();
    }

    void FollowTheCamera()
    {
        Vector2 position = transform.position;

        position.x = cameraTransform.position.x;

        transform.position = position;
    }

    void OnScoresLoaded(string boardId)
    {
        if(boardId != Constants.TopDistanceReachedId)
        {
            return;
        }

        userScore = GameServices.GetScores(Constants.TopDistanceReachedId);
    }

    void ShowPlayers()
    {
        if (userScore == null)
        {
            return;
        }

        // The walk stops at the first score still above the camera range, so it relies on
        // ascending order. It skips scores below startDistance or within minDistance of the last
        // shown label. For example, with minDistance 1 and a label at 50, an entry at 50.5 is
        // skipped.
        while (lastIndex < userScore.Length)
        {
            UserScore userScoreItem = userScore[lastIndex];
            
            if (userScoreItem.value > cameraTransform.position.y + prerenderDistance)
            {
                break;
            }

            lastIndex++;

            if (userScoreItem.value < startDistance || lastMaxY + minDistance > userScoreItem.value)
            {
                continue;
            }

            lastMaxY = userScoreItem.value;

            ShowScoreItem(userScoreItem);
        }
    }

    void ShowScoreItem(UserScore userScoreItem)
    {
        GameObject gameObject = Instantiate(playerNameTextPrefab, transform);

        gameObject.transform.localPosition = new Vector2(x, userScoreItem.value);

        gameObject.GetComponent<TextMesh>().text = userScoreItem.userName;
    }
}
