/*
 * Preloads effect, label and prop prefabs into named spawn pools when the scene starts, then hands
 * out reused instances by prefab name. poolPrefabDic records which prefab names already have a
 * prefab pool under each pool name, so PreLoad and both SpawnItem overloads create a pool and
 * register a prefab only once, and after that they only spawn. A pool is created through
 * PoolManager and then reached through the static PoolManager.Pools table, so that table must hold
 * the new pool under its name before InitialPoolHandler runs.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using DG.Tweening;
using System.Linq;

public class PoolController : MSingleton<PoolController>
{
    /// <summary>
    /// Maps each pool name to the prefab names registered in it. A prefab is keyed only by its last
    /// path segment or its GameObject name, so names must be unique within one pool.
    /// </summary>
    private Dictionary<string, List<string>> poolPrefabDic = new Dictionary<string, List<string>>();

    void Awake()
    {
        base.Awake();
    }

    void Start()
    {
        // Each drop effect gets three ready instances and the shock effect gets one. The label and
        // prop keep the default of one.
        PreLoad(ConstantVar.ResourcePath_Particle_ShockEffect, "Pool_Particle", 1);
        for (int i = 0; i < ConstantVar.ResourcePath_Particle_DropEffectArr.Length; i++)
        {
            PreLoad(ConstantVar.ResourcePath_Particle_DropEffectArr[i], "Pool_Particle", 3);
        }
        PreLoad("PoolManager/UI/GoalLabel", "Pool_UI");
        PreLoad("PoolManager/Prop/AccProp", "Pool_Prop");
    }

    public void PreLoad(string path, string poolName, int preLoadCount = 1)
    {
        // "PoolManager/UI/GoalLabel" yields "GoalLabel", which is the same key that SpawnItem
        // later passes to Spawn.
        string[] splitPath = path.Split('/');
        string prefabName = splitPath[splitPath.Length - 1];
        if (!poolPrefabDic.ContainsKey(poolName))
        {
            MSingleton<PoolManager>.Instance.Create(poolName);
            InitialPoolHandler(poolName, path, preLoadCount);
            poolPrefabDic.Add(poolName, new List<string>());
            poolPrefabDic[poolName].Add(prefabName);
        }
        else
        {
            if (!poolPrefabDic[poolName].Contains(prefabName))
            {
                InitialPoolHandler(poolName, path, preLoadCount);
                poolPrefabDic[poolName].Add(prefabName);
            }
        }
    }

    /// <summary>
    /// On first use, registers obj itself as the prefab with one preloaded instance, then spawns. A
    /// later object with the same name in the same pool spawns the first registered prefab.
    /// </summary>
    public Transform SpawnItem(GameObject obj, string poolName = "Pool_Platform")
    {
        string prefabName = obj.name;
        if (!poolPrefabDic.ContainsKey(poolName))
        {
            MSingleton<PoolManager>.Instance.Create(poolName);
            InitialPoolHandler(poolName, obj, 1);
            poolPrefabDic.Add(poolName, new List<string>());
            poolPrefabDic[poolName].Add(prefabName);
        }
        else
        {
            if (!poolPrefabDic[poolName].Contains(prefabName))
            {
                InitialPoolHandler(poolName, obj, 1);
                poolPrefabDic[poolName].Add(prefabName);
            }
        }

        return PoolManager.Pools[poolName].Spawn(prefabName);
    }

    public Transform SpawnItem(string path, string poolName = "Pool_Platform")
    {
        string[] splitPath = path.Split('/');
        string prefabName = splitPath[splitPath.Length - 1];
        if (!poolPrefabDic.ContainsKey(poolName))
        {
            MSingleton<PoolManager>.Instance.Create(poolName);
            InitialPoolHandler(poolName, path, 1);
            poolPrefabDic.Add(poolName, new List<string>());
            poolPrefabDic[poolName].Add(prefabName);
        }
        else
        {
            if (!poolPrefabDic[poolName].Contains(prefabName))
            {
                InitialPoolHandler(poolName, path, 1);
                poolPrefabDic[poolName].Add(prefabName);
            }
        }
        return PoolManager.Pools[poolName].Spawn(prefabName);
    }

    private void InitialPoolHandler(string poolName, GameObject obj, int preloadAmout)
    {
        PrefabPool prefabItem = new PrefabPool(obj.transform);
        prefabItem.preloadAmount = preloadAmout;
        PoolManager.Pools[poolName].CreatePrefabPool(prefabItem);
    }
    private void InitialPoolHandler(string poolName, string path, int preloadAmount)
    {
        // Resources.Load returns null when nothing is found at path, so path must be relative to a
        // Resources folder and name a prefab that has a Transform.
        Transform obj = Resources.Load(path, typeof(Transform)) as Transform;
        PrefabPool prefabItem = new PrefabPool(obj);
        prefabItem.preloadAmount = preloadAmount;
        PoolManager.Pools[poolName].CreatePrefabPool(prefabItem);
    }
}
