/*
 * Turns a platform between two angles about its up axis using a looping rotation tween built in
 * Start. The tween's duration comes from the angle gap and speedR, and its curve is shared from
 * PlatformManager. StopRotate and StartRotate pause and resume the tween.
 */
using UnityEngine;

/// <summary>
/// 台子旋转类。
/// </summary>
public class PlatformRotate : MonoBehaviour
{
    /// <summary>
    /// 起始角度。
    /// </summary>
    public float fromAngle;
    /// <summary>
    /// 终止角度。
    /// </summary>
    public float toAngle;
    /// <summary>
    /// 旋转速度
    /// </summary>
    public float speedR = 22.5f;
    /// <summary>
    /// 是否正转。
    /// </summary>
    private bool isCW;
    /// <summary>
    /// 是否使用四元数进行插值。
    /// </summary>
    public bool isQuaternionLerp = true;

    private TweenRotation tr;
    void Start()
    {
        // Normalises both angles into 0 to 360. C# % keeps the sign, so -90 stays -90 and then
        // becomes 270.
        fromAngle %= 360f;
        toAngle %= 360f;
        fromAngle += fromAngle < 0 ? 360 : 0;
        toAngle += toAngle < 0 ? 360 : 0;
        transform.localEulerAngles = transform.up * fromAngle;

        isCW = Random.Range(0, 2) == 0;
        // Uses the shorter arc to set the duration. Example: 10 to 350 gives 340, which becomes
        // 20, and 20 / 22.5 ≈ 0.89 s per loop.
        float offset = Mathf.Abs(fromAngle - toAngle);
        if (offset > 180)
        {
            offset = 360 - offset;
        }
        tr = TweenRotation.Begin(gameObject, offset / speedR, Quaternion.Euler(transform.up * fromAngle));
        tr.style = UITweener.Style.Loop;
        tr.animationCurve = MSingleton<PlatformManager>.Instance.platformRotateCurve;
        tr.from = Vector3.up * fromAngle;
        tr.to = Vector3.up * toAngle;
        tr.quaternionLerp = isQuaternionLerp;
    }

    /// <summary>
    /// Start runs after the first OnEnable, so this only re-enables the tween on later activations.
    /// </summary>
    void OnEnable()
    {
        if (tr != null)
        {
            tr.enabled = true;
        }
    }

    public void StopRotate()
    {
        if (tr != null)
        {
            tr.enabled = false;
        }
    }

    public void StartRotate()
    {
        if (tr != null)
        {
            tr.enabled = true;
        }
    }
}
