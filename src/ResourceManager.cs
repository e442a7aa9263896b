using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Spawns objects by resource name from that name's pool, or makes a new one from the resource.
/// </summary>
public class ResourceManager : SimpleModel<ResourceManager>
{
    private Transform root;
    private Dictionary<string, List<PoolObject>> poolDict = new Dictionary<string, List<PoolObject>>();
    private Dictionary<PoolObject, List<PoolObject>> ownerDict = new Dictionary<PoolObject, List<PoolObject>>();

    /// <summary>
    /// What is spawned with no parent goes under the Canvas.
    /// </summary>
    public void Set2D()
    {
        root = GameObject.Find("Canvas").transform;
    }

    public T Spawn<T>(string name, Transform parent = null) where T : PoolObject
    {
        if (!poolDict.ContainsKey(name))
        {
            poolDict.Add(name, new List<PoolObject>());
        }
        List<PoolObject> pool = poolDict[name];

        T obj;
        if (pool.Count > 0)
        {
            obj = (T)pool[pool.Count - 1];
            pool.RemoveAt(pool.Count - 1);
        }
        else
        {
            obj = Object.Instantiate(Resources.Load<GameObject>(name)).GetComponent<T>();
            obj.Init();
            ownerDict.Add(obj, pool);
        }
        obj.transform.SetParent(parent == null ? root : parent);
        obj.OnSpawn();
        obj.gameObject.SetActive(true);
        return obj;
    }

    /// <summary>
    /// Puts obj back into its pool; one already there stays there once.
    /// </summary>
    public void Despawn(PoolObject obj)
    {
        List<PoolObject> pool = ownerDict[obj];
        if (pool.Contains(obj))
        {
            return;
        }
        obj.OnDespawn();
        obj.gameObject.SetActive(false);
        pool.Add(obj);
    }
}
