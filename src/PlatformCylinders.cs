/*
 * The cylinder segment that stands under each platform. BornCylinder spawns a fixed-height cylinder
 * (15 or 16 high) from Pool_Platform at the platform, StartDisappear fades it out when the platform
 * breaks and then gives it back, and Despawn gives it back to the pool and forgets it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PlatformCylinders : MSingleton<PlatformCylinders>
{
    public float fadeTime = 0.25f;
    Dictionary<Transform, Transform> platformCylinderDic = new Dictionary<Transform, Transform>();
    // Cylinders whose materials were faded and must be put back before they return to the pool.
    List<Transform> fadedCylinders = new List<Transform>();

    void Awake()
    {
        base.Awake();
    }

    public void BornCylinder(Transform platform, int height)
    {
        // A platform the pool handed out again may still have its old segment.
        Despawn(platform);
        PlatformPath.CylinderHeightTypeNew type = height <= 15
            ? PlatformPath.CylinderHeightTypeNew.height150
            : PlatformPath.CylinderHeightTypeNew.height160;
        Transform cylinder = MSingleton<PoolController>.Instance.SpawnItem(PlatformPath.GetCylinderPathNew(type), "Pool_Platform");
        // A sibling of the platform, so it stays put when the platform flies apart.
        cylinder.SetParent(platform.parent, false);
        cylinder.localRotation = Quaternion.identity;
        cylinder.localScale = Vector3.one;
        cylinder.position = platform.position;
        platformCylinderDic.Add(platform, cylinder);
    }

    public void StartDisappear(Transform platform)
    {
        if (!platformCylinderDic.ContainsKey(platform))
        {
            return;
        }
        StartCoroutine(FadeAway(platform, platformCylinderDic[platform]));
    }

    IEnumerator FadeAway(Transform platform, Transform cylinder)
    {
        CylinderEntity ce = cylinder.GetComponent<CylinderEntity>();
        fadedCylinders.Add(cylinder);
        Color cylinderColor = ce.cylinderRenderer.material.GetColor("_Color");
        Color staveColor = ce.staveRenderer.material.GetColor("_Color");
        float time = 0f;
        // Stops early if the segment was despawned meanwhile.
        while (time < fadeTime && IsCylinderOf(platform, cylinder))
        {
            time += Time.deltaTime;
            cylinderColor.a = Mathf.Lerp(1, 0, time / fadeTime);
            staveColor.a = cylinderColor.a;
            ce.cylinderRenderer.material.SetColor("_Color", cylinderColor);
            ce.staveRenderer.material.SetColor("_Color", staveColor);
            yield return null;
        }
        if (IsCylinderOf(platform, cylinder))
        {
            Despawn(platform);
        }
    }

    bool IsCylinderOf(Transform platform, Transform cylinder)
    {
        return platformCylinderDic.ContainsKey(platform) && platformCylinderDic[platform] == cylinder;
    }

    public void Despawn(Transform platform)
    {
        if (!platformCylinderDic.ContainsKey(platform))
        {
            return;
        }
        Transform cylinder = platformCylinderDic[platform];
        platformCylinderDic.Remove(platform);
        if (fadedCylinders.Contains(cylinder))
        {
            fadedCylinders.Remove(cylinder);
            cylinder.GetComponent<CylinderEntity>().BeOri();
        }
        PoolManager.Pools["Pool_Platform"].Despawn(cylinder, true);
    }
}
