using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Queues are keyed by prefab name, and each instance takes its prefab's name so ReturnToPool can
/// find its queue.
/// </summary>
public class ObjectPool : MonoBehaviour
{
    private Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
    private Dictionary<string, Queue<GameObject>> pools = new Dictionary<string, Queue<GameObject>>();
    private const int POOL_GROW_SIZE = 10;
    private static ObjectPool instance;

    private void Awake()
    {
        instance = this;
    }

    public static ObjectPool Instance { get { return instance; } }

    /// <summary>
    /// Replaces any existing queue for that name with ten new inactive instances.
    /// </summary>
    public void CreatePool(GameObject prefab)
    {
        pools[prefab.name] = new Queue<GameObject>();

        GrowPool(prefab);
    }

    public GameObject GetFromPool(GameObject prefab)
    {

        // Might not be created
        if (!pools.ContainsKey(prefab.name)) { CreatePool(prefab); }

        // Might be empty
        if (pools[prefab.name].Count == 0) { GrowPool(prefab); }

        // Get the item from the front of the queue
        GameObject instance = pools[prefab.name].Dequeue();

        instance.SetActive(true);
        return instance;
    }

    /// <summary>
    /// instance.name must match a pool key, or the dictionary lookup throws KeyNotFoundException. A
    /// returned object stays parented under the pool.
    /// </summary>
    public void ReturnToPool(GameObject instance)
    {
        // Disable the object
        instance.SetActive(false);

        // Move it into the pool hierarchy
        instance.transform.SetParent(transform);

        // Add it back to the end of the Queue
        pools[instance.name].Enqueue(instance);
    }

    private void GrowPool(GameObject prefab)
    {
        for (int i = 0; i < POOL_GROW_SIZE; i++)
        {
            GameObject instance = Instantiate(prefab);

            // Move it into the pool hierarchy
            instance.transform.SetParent(transform);

            // Return it to the pool
            instance.name = prefab.name;
            instance.SetActive(false);
            pools[prefab.name].Enqueue(instance);
        }
    }
}
