/*
 * Holds an inspector-set height, exposed read-only through GroupHeight.
 */
using UnityEngine;

public class PlatformGroup : MonoBehaviour
{
    [SerializeField]
    private float groupHeight;

    public float GroupHeight => groupHeight;
}
