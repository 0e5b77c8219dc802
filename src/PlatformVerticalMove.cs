/*
 * Loops a tween of the Y position between fromPosY and toPosY with X and Z held at zero. StopMove
 * and StartMove pause and resume the tween.
 */
using UnityEngine;

public class PlatformVerticalMove : MonoBehaviour
{
    public float fromPosY = 0;

    private TweenPosition tp;

    public float toPosY = 5f;

    public float speed = 5f;

    void Start()
    {
        // Example: 0 to 5 at speed 5 gives 5 * 2 / 5 = 2 s per loop.
        tp = TweenPosition.Begin(gameObject, Mathf.Abs(fromPosY - toPosY) * 2f / speed, Vector3.zero);
        tp.from = Vector3.up * fromPosY;
        tp.to = Vector3.up * toPosY;
        tp.style = UITweener.Style.Loop;
        tp.animationCurve = MSingleton<PlatformManager>.Instance.platformRotateCurve;
    }

    void OnEnable()
    {
        if (tp != null)
        {
            tp.enabled = true;
        }
    }

    public void StopMove()
    {
        if (tp != null)
        {
            tp.enabled = false;
        }
    }

    public void StartMove()
    {
        if (tp != null)
        {
            tp.enabled = true;
        }
    }
}
