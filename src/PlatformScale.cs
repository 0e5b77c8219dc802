/*
 * Loops a tween of the Y scale between fromScaleY and toScaleY while X and Z stay at 1. StopRotate
 * and StartRotate pause and resume the tween.
 */
using UnityEngine;

public class PlatformScale : MonoBehaviour
{
    private TweenScale ts;

    public float fromScaleY = 1f;

    public float toScaleY = 5f;

    public float speed = 5f;

    void Start()
    {
        // Duration is twice the scale gap divided by speed: 1 to 5 at speed 5 gives 4 * 2 / 5 =
        // 1.6 s.
        ts = TweenScale.Begin(gameObject, Mathf.Abs(fromScaleY - toScaleY) * 2f / speed, Vector3.one);
        ts.from = Vector3.right + Vector3.forward + Vector3.up * fromScaleY;
        ts.to = Vector3.right + Vector3.forward + Vector3.up * toScaleY;
        ts.style = UITweener.Style.Loop;
        ts.animationCurve = MSingleton<PlatformManager>.Instance.platformRotateCurve;
    }

    void OnEnable()
    {
        if (ts != null)
        {
            ts.enabled = true;
        }
    }

    public void StopRotate()
    {
        if (ts != null)
        {
            ts.enabled = false;
        }
    }

    public void StartRotate()
    {
        if (ts != null)
        {
            ts.enabled = true;
        }
    }
}
