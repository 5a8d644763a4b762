using UnityEngine;
using System;

/// <summary>
/// One entry of a level's list: an object and its weight in the random draw.
/// </summary>
[Serializable]
public class ObjectAndProbability
{
    public GameObject gameObject;

    public int probability;
}
