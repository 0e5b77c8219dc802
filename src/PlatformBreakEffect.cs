/*
 * Spawns pooled burst particles over a platform's on-screen position, seen through the 3D UI
 * camera, and returns each to the Pool_Particle pool five seconds later. The two show methods
 * differ only in the prefab path.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// 炸裂粒子特效
/// </summary>
public class PlatformBreakEffect : MSingleton<PlatformBreakEffect> {
	public Transform parent;
	public Camera uiRoot3DCamera;
	public float distance = 60;

	void Awake()
	{
		base.Awake ();
	}

	// 播放炸裂粒子
	public void ShowBreakEffect(Transform platTrans)
	{
		Transform effectTrans = PoolController.Instance.SpawnItem (ConstantVar.ResourcePath_Particle_BreakEffect, "Pool_Particle");
		effectTrans.parent = parent;
		// The platform's main-camera screen position is scaled to viewport 0–1 and placed distance
		// units in front of the 3D UI camera, so the burst appears over the platform.
		Vector3 pos = Camera.main.WorldToScreenPoint (platTrans.position);
		effectTrans.position = uiRoot3DCamera.ViewportToWorldPoint (new Vector3 (pos.x / Screen.width, pos.y / Screen.height, distance));
		effectTrans.rotation = Quaternion.Euler (Vector3.left * 90);
		StartCoroutine ("DespawnBreakEffect", effectTrans);

	}

	// 播放超级继续破坏效果
	public void ShowSuperBreakEffect(Transform platTrans)
	{
		Transform effectTrans = PoolController.Instance.SpawnItem (ConstantVar.ResourcePath_Particle_SuperBreakEffect, "Pool_Particle");
		effectTrans.parent = parent;
		Vector3 pos = Camera.main.WorldToScreenPoint (platTrans.position);
		effectTrans.position = uiRoot3DCamera.ViewportToWorldPoint (new Vector3 (pos.x / Screen.width, pos.y / Screen.height, distance));
		effectTrans.rotation = Quaternion.Euler (Vector3.left * 90);
		StartCoroutine ("DespawnBreakEffect", effectTrans);
	}

	// 延迟回收炸裂粒子
	IEnumerator DespawnBreakEffect(Transform effectTrans)
	{
		Vector3 highestPos = effectTrans.position + Vector3.up * 15;

		float timer = 5;
		while (timer > 0) {
			timer -= Time.deltaTime;

			// Once the effect rises more than 15 units above where it spawned, it is re-parented
			// to the ball and moves with it until despawn.
			if(effectTrans.position.y > highestPos.y)
			{
				Debug.Log("set pos");
				effectTrans.SetParent(Ball.Instance.transform);
			}

			yield return null;
		}

        PoolManager.Pools["Pool_Particle"].Despawn (effectTrans, true);
	}

}
