/*
 * Gathers and prepares the parts of one platform built from child objects, then changes their look
 * and motion on request. Init runs once from Awake. It gives each direct child a kinematic,
 * gravity-free Rigidbody, makes every collider a convex trigger, records each part's starting
 * local position and rotation, and sorts renderers and helper components into lists by tag or
 * type. BeHit steps a shared color index through 0, 1 and 2, passes it to every
 * PlatformChangeColor, then plays the part animators; Reset restores those colors. BeShock and
 * BeforeShock swap renderer materials between one shock material and the per-tag materials held by
 * PlatformManager.Instance, while a drop flag set through SetDrop gates a downward push on the
 * part rigidbodies.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class PlatformEntity : MonoBehaviour
{
    // 是否为触发平台
    public bool isTriggerPlatform;
    [HideInInspector]
    public Transform mTrans;
    [HideInInspector]
    public Collider[] colliders;
    [HideInInspector]
    public TweenPosition tps;
    [HideInInspector]
    public PianoKey[] pianoKeyArr;

    /// <summary>
    /// Color step handed to each PlatformChangeColor; it stays within 0 to 2.
    /// </summary>
    private int index = 0;
    private bool isDrop = false;
    [HideInInspector]
    public List<Transform> colliderTransforms = new List<Transform>();
    [HideInInspector]
    public List<Collider> PlatformColliders = new List<Collider>();
    [HideInInspector]
    public Dictionary<Collider, Vector3> platformPartPos = new Dictionary<Collider, Vector3>();
    [HideInInspector]
    public Dictionary<Collider, Quaternion> platformPartRot = new Dictionary<Collider, Quaternion>();
    [HideInInspector]
    public List<float> platformPartTransformEulerY;
    [HideInInspector]
    public List<Transform> platformPartTransforms = new List<Transform>();
    [HideInInspector]
    public Dictionary<Transform, Vector3> platformPartOriPos = new Dictionary<Transform, Vector3>();
    [HideInInspector]
    public Dictionary<Transform, Quaternion> platformPartOriRot = new Dictionary<Transform, Quaternion>();
    [HideInInspector]
    public List<PlatformRotate> platformRotateList = new List<PlatformRotate>();
    [HideInInspector]
    public List<PlatformScale> platformScaleList = new List<PlatformScale>();
    [HideInInspector]
    public List<Renderer> whiteKeyRendererList = new List<Renderer>();
    [HideInInspector]
    public List<Renderer> redKeyRendererList = new List<Renderer>();
    [HideInInspector]
    public List<PlatformVerticalMove> platformVerticalMoveList = new List<PlatformVerticalMove>();
    [HideInInspector]
    public List<PlatformPartAnimator> platformAnimator = new List<PlatformPartAnimator>();
    [HideInInspector]
    public List<PlatformChangeColor> platformChangeColor = new List<PlatformChangeColor>();
    [HideInInspector]
    public List<Rigidbody> platformFlyRigList = new List<Rigidbody>();

    // 这三个之所以用 List 是为了控制当一个平台由多个模块拼成时，每个模块都能应用上它的材质
    private List<Renderer> normalRenderer = new List<Renderer>();
    private List<Renderer> failRenderer = new List<Renderer>();
    private List<Renderer> triggerRenderer = new List<Renderer>();
    private bool isInit = false;

    /// <summary>
    /// Write-only; the flag is read only by FixedUpdate11.
    /// </summary>
    public bool SetDrop {
        set {
            isDrop = value;
        }
    }

    void Awake() {
        Init();
    }

    public void BeHit()
    {
        // Wraps after 2, so starting from 0 successive hits give 1, 2, 0, 1 and so on.
        index++;
        if (index > 2)
            index = 0;
        for (int i = 0; i < platformChangeColor.Count; i++)
        {
            platformChangeColor[i].ChangeColor(index);
        }

        // 渲染好平台后才播放指引动画
        for (int i = 0; i < platformAnimator.Count; i++)
        {
            platformAnimator[i].Play();
        }
    }

    /// <summary>
    /// Only the colors are restored; index and the part poses are left as they are.
    /// </summary>
    public void Reset()
    {
        for (int i = 0; i < platformChangeColor.Count; i++)
        {
            platformChangeColor[i].ResetColor();
        }
    }

    public void Init()
    {
        // Init is public as well as called from Awake, and this guard keeps the lists and
        // dictionaries from being filled twice, which would also make the Dictionary.Add calls
        // below throw on duplicate keys.
        if (isInit)
            return;
        // Only direct children get a Rigidbody, not deeper descendants; kinematic with no gravity
        // means physics does not move the parts on its own.
        for (int i = 0; i < transform.childCount; i++)
        {
            Rigidbody partRigidbody = transform.GetChild(i).GetComponent<Rigidbody>();
            if (partRigidbody == null)
                partRigidbody = transform.GetChild(i).gameObject.AddComponent<Rigidbody>();
            partRigidbody.isKinematic = true;
            partRigidbody.useGravity = false;
            platformFlyRigList.Add(partRigidbody);
        }
        PlatformPartAnimator[] partAnimators = GetComponentsInChildren<PlatformPartAnimator>();
        for (int m = 0; m < partAnimators.Length; m++)
        {
            platformAnimator.Add(partAnimators[m]);
        }
        PlatformChangeColor[] changeColors = GetComponentsInChildren<PlatformChangeColor>();
        for (int n = 0; n < changeColors.Length; n++)
        {
            platformChangeColor.Add(changeColors[n]);
        }
        // Runs after the color components are collected, so each one starts from its reset color.
        Reset();
        isInit = true;
        mTrans = transform;
        colliders = GetComponentsInChildren<Collider>();
        tps = GetComponent<TweenPosition>();
        PlatformRotate[] rots = GetComponentsInChildren<PlatformRotate>();
        if (GetComponent<PlatformRotate>() != null)
            platformRotateList.Add(GetComponent<PlatformRotate>());
        for (int i = 0; i < rots.Length; i++)
        {
            platformRotateList.Add(rots[i]);
        }
        for (int i = 0; i < colliders.Length; i++)
        {
			colliderTransforms.Add(colliders[i].transform);
            PlatformColliders.Add(colliders[i]);
            // Local pose is keyed by collider, and a collider reaching Add twice would throw.
            platformPartPos.Add(colliders[i], colliders[i].transform.localPosition);
            platformPartRot.Add(colliders[i], colliders[i].transform.localRotation);
            //NOTE also : All colliders need to be isTrigger and convex.
            colliders[i].isTrigger = true;
            // Every collider must have a MeshCollider on the same GameObject, because the lookup
            // result is used without a null check.
            colliders[i].GetComponent<MeshCollider>().convex = true;
        }
        for (int i = 0; i < transform.childCount; i++) {
            // Original local pose of each direct child, keyed by transform; unlike the collider
            // pose above, this also covers parts that have no collider.
            platformPartTransforms.Add(transform.GetChild(i));
            platformPartOriPos.Add(transform.GetChild(i), transform.GetChild(i).localPosition);
            platformPartOriRot.Add(transform.GetChild(i), transform.GetChild(i).localRotation);
        }
        pianoKeyArr = GetComponentsInChildren<PianoKey>();
        // The white and red key renderer lists are filled only when this ABTest check is on at
        // init time; otherwise they stay empty.
        if (ABTest.IsPlatformChangeColor())
        {
            for (int i = 0; i < colliders.Length; i++)
            {
                if (colliders[i].tag == "Normal")
                {
                    whiteKeyRendererList.Add(colliders[i].renderer);
                }
                else if (colliders[i].tag == "Fail")
                {
                    // Fail keys that carry HighPianoKeyFail are kept out of the red list.
                    if (colliders[i].GetComponent<HighPianoKeyFail>() == null)
                        redKeyRendererList.Add(colliders[i].renderer);
                }
            }
        }

        PlatformVerticalMove[] pv = GetComponentsInChildren<PlatformVerticalMove>();
        for (int i = 0; i < pv.Length; i++)
        {
            platformVerticalMoveList.Add(pv[i]);
        }

        Renderer[] allRenderers = GetComponentsInChildren<Renderer>();
        for (int i = 0; i < allRenderers.Length; i++)
        {
            // The tag picks the default material in BeforeShock: Normal and Fail renderers get
            // their own materials, Success renderers are skipped by both shock methods, and any
            // other tag, untagged included, is treated as trigger.
            if (allRenderers[i].tag == "Normal")
                normalRenderer.Add(allRenderers[i]);
            else if (allRenderers[i].tag == "Fail")
                failRenderer.Add(allRenderers[i]);
            else if (allRenderers[i].tag == "Success")
                continue;
            else
                triggerRenderer.Add(allRenderers[i]);
        }
        // Applies the default materials at the end, so PlatformManager.Instance must already exist
        // when Awake runs.
        BeforeShock();
    }

    /// <summary>
    /// Puts the single shock material on every sorted renderer; BeforeShock undoes it.
    /// </summary>
    public void BeShock()
    {
        for (int i = 0; i < normalRenderer.Count; i++)
        {
            normalRenderer[i].material = PlatformManager.Instance.beShockPlatformMat;
        }
        for (int i = 0; i < failRenderer.Count; i++)
        {
            failRenderer[i].material = PlatformManager.Instance.beShockPlatformMat;
        }
        for (int i = 0; i < triggerRenderer.Count; i++)
        {
            triggerRenderer[i].material = PlatformManager.Instance.beShockPlatformMat;
        }
    }

    /// <summary>
    /// Gives normal, fail and trigger renderers their own materials from PlatformManager.Instance.
    /// </summary>
    public void BeforeShock()
    {
        for (int i = 0; i < normalRenderer.Count; i++)
        {
            normalRenderer[i].material = PlatformManager.Instance.normalPlatformMat;
        }
        for (int i = 0; i < failRenderer.Count; i++)
        {
            failRenderer[i].material = PlatformManager.Instance.failPlatformMat;
        }
        for (int i = 0; i < triggerRenderer.Count; i++)
        {
            triggerRenderer[i].material = PlatformManager.Instance.triggerPlatformMat;
        }
    }

	void FixedUpdate11()
	{
		if (isDrop)
		{
			for (int i = 0; i < platformFlyRigList.Count; i++)
			{
				// Applies a force of 40 straight down to each direct-child rigidbody collected in
				// Init, every time this runs while isDrop is set.
				platformFlyRigList[i].AddForce(Vector3.down * 40f);
			}
		}
	}
}
