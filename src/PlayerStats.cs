/*
 * Static game statistics shared by every instance and scene. Setting Distance, CoinsCollected or
 * PearlsCollected reports the value as a score achievement through GameServices. Distance also
 * raises "DistanceChanged", but only when the value really changes. ResetAll zeroes everything
 * through the properties, so the reset values are reported too.
 */
using UnityEngine;

public class PlayerStats : MonoBehaviour
{
    public static bool IsGameOver;

    public static int Score;

    public static int EnemyKilled;

    private static int distance;

    public static int Distance
    {
        get { return distance; }
        set
        {
            if (value != distance)
            {
                distance = value;

                GameServices.UnlockScoreAchievement("jumper", value);

                EventManager.TriggerEvent("DistanceChanged", value);
            }                
        }
    }

    private static int coinsCollected;

    public static int CoinsCollected
    {
        get { return coinsCollected; }
        set 
        { 
            coinsCollected = value;

            GameServices.UnlockScoreAchievement("coins", value);
        }
    }

    private static int pearlsCollected;

    public static int PearlsCollected
    {
        get { return pearlsCollected; }
        set
        {
            pearlsCollected = value;

            GameServices.UnlockScoreAchievement("pearls", value);
        }
    }

    public static void ResetAll()
    {
        Score = 0; 

        EnemyKilled = 0;
        
        // If distance is already 0, this sends no report and raises no event.
        Distance = 0;

        CoinsCollected = 0;

        PearlsCollected = 0;
    }

}
