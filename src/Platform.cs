/*
 * Supplies a platform's spawn spots. Awake fills positions from the Transforms under
 * availablePositions, including that object's own Transform.
 */
using UnityEngine;

public class Platform : MonoBehaviour
{
    [SerializeField]
    private GameObject availablePositions;
    [SerializeField]
    private Transform[] powerUpPositions;
    [SerializeField]
    private bool powerUpOnOneRandomPosition;
    private Transform[] positions;


    private void Awake()
    {
        positions = availablePositions.GetComponentsInChildren<Transform>();
    }

    public Transform[] Positions => positions;
    

    public Transform[] PowerUpPositions()
    {
        // With no power-up positions, the platform's own transform is the single spot; otherwise
        // one random entry or the whole array.
        if (powerUpPositions.Length == 0)
            return new Transform[] { transform };
        else if (powerUpOnOneRandomPosition)
            return new Transform[] { powerUpPositions[Random.Range(0, powerUpPositions.Length)] };
        else
            return powerUpPositions;
    }

}
