/*
 * One-off particle effects from Pool_Particle: the goal effect at a basketball net's pivot and the
 * cut effect at the platform being cut. Each goes back to the pool a few seconds later.
 */
using UnityEngine;
using System.Collections;

public class ParticleSystemController : MSingleton<ParticleSystemController>
{
    public float effectTime = 3f;

    void Awake()
    {
        base.Awake();
    }

    public void ShowGoalEffect(Transform pivot)
    {
        ShowEffect("PoolManager/Effect/GoalEffect", pivot.position);
    }

    public void ShowCutEffect()
    {
        ShowEffect("PoolManager/Effect/CutEffect", PlatformManager.GetCurrPlatform().position);
    }

    void ShowEffect(string path, Vector3 pos)
    {
        Transform effectTrans = MSingleton<PoolController>.Instance.SpawnItem(path, "Pool_Particle");
        effectTrans.SetParent(transform, false);
        effectTrans.position = pos;
        StartCoroutine(DespawnEffect(effectTrans));
    }

    IEnumerator DespawnEffect(Transform effectTrans)
    {
        yield return new WaitForSeconds(effectTime);
        PoolManager.Pools["Pool_Particle"].Despawn(effectTrans, true);
    }
}
