using UnityEngine;
using System;

/// <summary>
/// Serializable so each level's list can be edited in the inspector.
/// </summary>
[Serializable]
public class LevelDefinition
{
    public ObjectAndProbability[] objectAndProbability;

    private bool isSorted = false;

    /// <summary>
    /// Array.Sort reorders objectAndProbability in step with its probability keys, so entries end
    /// up in ascending probability order.
    /// </summary>
    void SortObjectAndProbability()
    {
        // check for a valid array with at least one object defined
        if (objectAndProbability.Length < 1)
            throw new System.Exception("At least one object must be defined");

        // create an array to hold the probabilities
        int[] probabilities = new int[objectAndProbability.Length];
        for (int i = 0; i < objectAndProbability.Length; i++)
        {
            probabilities[i] = objectAndProbability[i].probability;
        }

        // sorting both arrays at the same time
        Array.Sort(probabilities, objectAndProbability);

        isSorted = true;
    }

    public GameObject GetNextRandomGameObject()
    {
        // zero probabilites
        if (objectAndProbability.Length == 0)
            return null;

        // one object is special
        if (objectAndProbability.Length == 1)
            return objectAndProbability[0].gameObject;

        // we only sort the first time (or if we forgot to sort when defining);
        if (isSorted == false)
        {
            SortObjectAndProbability();
        }

        // get a number between 1 and 99 (up to 100, but not including 100)
        int r = UnityEngine.Random.Range(1, 100);

        // iterate each object and find what random range fits the number.
        int l = 0;
        // Weights add up in sorted order: for weights 10, 30 and 60, an r of 35 gives running sums
        // 10 and then 40, so the second object is picked.
        for (int i = 0; i < objectAndProbability.Length; i++)
        {
            l += (objectAndProbability[i].probability);

            if (l > r)
                return objectAndProbability[i].gameObject;
        }

        // if we make it this far. return the first object (this should have a high probability of matching)
        return objectAndProbability[0].gameObject;
    }
}
