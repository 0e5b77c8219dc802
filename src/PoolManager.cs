/*
 * Owns the pool GameObjects. Each new SpawnPool lives either on a child named after its pool or on
 * an object the caller supplies, and is found later through the static Pools table keyed by pool
 * name. Destroy removes one pool's GameObject by name, and DestroyAll does this for every entry
 * before emptying the table.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// <para>Singleton that creates and destroys SpawnPools.</para>
/// 
/// <para>SpawnPools allow you to spawn already instantiated instances
/// instead of using Object.Instantiate()/Object.Destroy().</para>
/// </summary>
public class PoolManager : MSingleton<PoolManager>
{
    void Awake()
    {
        base.Awake();
    }

    /// <summary>
    /// Holds all the spawn pools that this manager controls. For all purposes its the main iterface used to access the prefabs.
    /// </summary>
    public static Dictionary<string, SpawnPool> Pools = new Dictionary<string, SpawnPool>();

    /// <summary>
    /// Creates a new SpawnPool and return a reference to the new pool.
    /// </summary>
    public SpawnPool Create(string poolName)
    {
        GameObject go = new GameObject(poolName);          // create a new GameObject with our pool's name
        go.transform.parent = transform;                   // parent the SpawnPools to this transform

        SpawnPool sp = go.AddComponent<SpawnPool>();
        sp.InitAwake();
        return sp;
    }

    /// <summary>
    /// Attaches a pool component to an object. The object is named after the pool while the
    /// component is added.
    /// </summary>
    /// <param name="poolName">The name of the pool</param>
    /// <param name="owner">A gameobject to add a pool to</param>
    /// <returns>Returns the new pool. </returns>
    public SpawnPool Create(string poolName, GameObject owner)
    {
        string ownerName = owner.gameObject.name;

        try
        {
            // AddComponent runs the new component's Awake at once, so the pool sees poolName as
            // its object's name during Awake. The finally block restores the caller's name even if
            // AddComponent throws.
            owner.gameObject.name = poolName;
            return owner.AddComponent<SpawnPool>();
        }
        finally
        {
            //Always return the gameObject's name to its original name. 
            owner.gameObject.name = ownerName;
        }
    }

    /// <summary>
    /// Destroys the GameObject of the named pool if it exists.
    /// </summary>
    public bool Destroy(string poolName)
    {
        SpawnPool sp;
        if (!Pools.TryGetValue(poolName, out sp))
        {
            return false;
        }

        // A GameObject argument selects UnityEngine.Object.Destroy rather than this string
        // overload. Unity carries out the destroy at the end of the frame, so the pool object
        // still exists until then.
        Destroy(sp.gameObject);
        return true;
    }

    /// <summary>
    /// Destroys all pools and clears the static pool table.
    /// </summary>
    public void DestroyAll()
    {
        foreach (KeyValuePair<string, SpawnPool> pool in Pools)
        {
            Destroy(pool.Key);
        }

        // Destroying the GameObjects leaves the table untouched, so it is cleared here after the
        // loop; clearing it inside the loop would break the enumeration.
        Pools.Clear();
    }
}
