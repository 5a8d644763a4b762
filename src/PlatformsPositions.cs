using UnityEngine;

public class PlatformsPositions : MonoBehaviour
{
    private static Vector2 lastPosition;

    /// <summary>
    /// Picks a random point whose position differs from the one returned last, unless no point
    /// differs. lastPosition is static, so every caller shares it.
    /// </summary>
    public static Vector2 NextPosition(Transform[] platformsPositions)
    {
        int index;
        
        Vector2 position;

        do
        {
            index = Random.Range(0, platformsPositions.Length);

            position = platformsPositions[index].position;
        }
        while (position == lastPosition && System.Array.Exists(platformsPositions, p => (Vector2)p.position != lastPosition));

        lastPosition = position;

        return position;
    }
}
