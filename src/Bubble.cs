using UnityEngine;

/// <summary>
/// Marks a bubble; the diver scores and counts combo jumps when it lands on one.
/// </summary>
public class Bubble : MonoBehaviour
{
}
