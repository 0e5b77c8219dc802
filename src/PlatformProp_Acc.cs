/*
 * Places speed-up prop pickups from the Pool_Prop pool above platforms when the ABTest switch for
 * them is on. Each spawned prop is kept in a list so that DespawnAll can return all of them to the
 * pool in one pass.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlatformProp_Acc : MSingleton<PlatformProp_Acc> {

    private List<Transform> propsTransList = new List<Transform>();

    private void Awake()
    {
        base.Awake();
    }

    public void Born(Transform platformTrans)
    {
        if (!ABTest.IsBornSpeedUpProp())
        {
            return;
        }
        Transform prop = MSingleton<PoolController>.Instance.SpawnItem("PoolManager/Prop/AccProp", "Pool_Prop");
        prop.parent = transform;
        // Sits 1.1 units above the platform's origin and copies the platform's yaw.
        prop.position = platformTrans.position + Vector3.up * 1.1f;
        prop.localRotation = Quaternion.Euler(Vector3.up * platformTrans.localEulerAngles.y);

        propsTransList.Add(prop);
    }

    public void DespawnAll()
    {
        for (int i = 0; i < propsTransList.Count; i++)
        {
            PoolManager.Pools["Pool_Prop"].Despawn(propsTransList[i]);
        }
        propsTransList.Clear();
    }
}
