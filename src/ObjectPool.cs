using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Keeps copies of the level prefabs for reuse. The startup pools are the prefabs that the level
/// tables name by index, each with the number of copies made up front.
/// </summary>
public class ObjectPool : MonoSingleton<ObjectPool>
{
    [System.Serializable]
    public class StartupPool
    {
        public int size;
        public GameObject prefab;
    }

    public StartupPool[] startupPools;

    private Dictionary<GameObject, List<GameObject>> idleObjects = new Dictionary<GameObject, List<GameObject>>();
    private Dictionary<GameObject, GameObject> spawnedObjects = new Dictionary<GameObject, GameObject>();

    public override void Init()
    {
        foreach (StartupPool pool in startupPools)
        {
            if (pool != null && pool.prefab != null)
            {
                for (int i = 0; i < pool.size; i++)
                {
                    Park((GameObject)Instantiate(pool.prefab), pool.prefab);
                }
            }
        }
    }

    /// <summary>
    /// An idle copy of the prefab, or a new one, placed before it is activated so that its
    /// OnEnable sees where it is.
    /// </summary>
    public GameObject Take(GameObject prefab, Vector3 position, Quaternion rotation)
    {
        List<GameObject> idle;
        GameObject obj = null;
        if (idleObjects.TryGetValue(prefab, out idle))
        {
            while (obj == null && idle.Count > 0)
            {
                obj = idle[idle.Count - 1];
                idle.RemoveAt(idle.Count - 1);
            }
        }
        if (obj == null)
        {
            obj = (GameObject)Instantiate(prefab);
            obj.SetActive(false);
        }
        obj.transform.parent = null;
        obj.transform.position = position;
        obj.transform.rotation = rotation;
        spawnedObjects[obj] = prefab;
        obj.SetActive(true);
        return obj;
    }

    /// <summary>
    /// Deactivates a copy under the pool; a copy of a known prefab is kept for the next Take.
    /// </summary>
    public void Park(GameObject obj, GameObject prefab = null)
    {
        obj.SetActive(false);
        obj.transform.parent = transform;
        if (prefab != null || spawnedObjects.TryGetValue(obj, out prefab))
        {
            if (!idleObjects.ContainsKey(prefab))
            {
                idleObjects[prefab] = new List<GameObject>();
            }
            if (!idleObjects[prefab].Contains(obj))
            {
                idleObjects[prefab].Add(obj);
            }
        }
    }
}

public static class ObjectPoolExtensions
{
    public static GameObject Spawn(this GameObject prefab, Vector3 position, Quaternion rotation)
    {
        return ObjectPool.instance.Take(prefab, position, rotation);
    }

    public static void Recycle(this GameObject obj)
    {
        ObjectPool.instance.Park(obj);
    }
}
