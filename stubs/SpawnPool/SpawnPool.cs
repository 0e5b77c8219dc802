// Stands in for the SpawnPool/PrefabPool object pool (outside code): reusable instances of prefabs, spawned and despawned by name.
using System.Collections.Generic;
using UnityEngine;

/// <summary>One prefab's instances inside a SpawnPool.</summary>
public class PrefabPool
{
    public Transform prefab;
    public int preloadAmount = 1;
    internal List<Transform> spawned = new List<Transform>();
    internal List<Transform> despawned = new List<Transform>();

    public PrefabPool(Transform prefab)
    {
        this.prefab = prefab;
    }
}

public sealed class SpawnPool : MonoBehaviour
{
    // Prefab pools keyed by the prefab's name.
    Dictionary<string, PrefabPool> prefabPools = new Dictionary<string, PrefabPool>();

    void Awake()
    {
        InitAwake();
    }

    /// <summary>Registers this pool in PoolManager.Pools under its object's name (again is harmless).</summary>
    public void InitAwake()
    {
        PoolManager.Pools[gameObject.name] = this;
    }

    /// <summary>Registers the prefab under its name and preloads inactive instances of it.</summary>
    public void CreatePrefabPool(PrefabPool prefabPool)
    {
        prefabPools.Add(prefabPool.prefab.name, prefabPool);
        for (int i = 0; i < prefabPool.preloadAmount; i++)
        {
            Transform inst = NewInstance(prefabPool);
            prefabPool.despawned.Add(inst);
            inst.gameObject.SetActive(false);
        }
    }

    Transform NewInstance(PrefabPool prefabPool)
    {
        Transform inst = (Transform)Instantiate(prefabPool.prefab);
        inst.name = prefabPool.prefab.name;
        inst.parent = transform;
        return inst;
    }

    /// <summary>An active instance of the named prefab: an inactive one reused, or a new one.</summary>
    public Transform Spawn(string prefabName)
    {
        PrefabPool prefabPool = prefabPools[prefabName];
        prefabPool.despawned.RemoveAll(t => t == null); // instances destroyed with a foreign parent
        Transform inst;
        if (prefabPool.despawned.Count > 0)
        {
            inst = prefabPool.despawned[0];
            prefabPool.despawned.RemoveAt(0);
        }
        else
        {
            inst = NewInstance(prefabPool);
        }
        prefabPool.spawned.Add(inst);
        inst.gameObject.SetActive(true);
        return inst;
    }

    /// <summary>Deactivates a spawned instance and takes it back; an instance not spawned is left alone.</summary>
    public void Despawn(Transform instance)
    {
        TakeBack(instance);
    }

    /// <summary>As Despawn, and puts the instance back under the pool.</summary>
    public void Despawn(Transform instance, bool reparent)
    {
        if (TakeBack(instance) && reparent)
            instance.parent = transform;
    }

    bool TakeBack(Transform instance)
    {
        foreach (PrefabPool prefabPool in prefabPools.Values)
        {
            if (prefabPool.spawned.Remove(instance))
            {
                // Listed as despawned before deactivating: its OnDisable may despawn it again.
                prefabPool.despawned.Add(instance);
                instance.gameObject.SetActive(false);
                return true;
            }
        }
        return false;
    }
}
