/*
 * A piano key of a platform: the ball pressing it pushes it down and lets it back up. When its
 * platform breaks the key stops and rests at its place, so the pooled platform comes back with
 * every key up.
 */
using UnityEngine;
using System.Collections;

public class PianoKey : MonoBehaviour
{
    public float pressDepth = 0.3f;
    public float pressTime = 0.2f;
    private Vector3 oriPos;
    private bool isInit = false;

    void Awake()
    {
        Init();
    }

    void Init()
    {
        if (isInit)
            return;
        isInit = true;
        oriPos = transform.localPosition;
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.GetComponent<Ball>() == null)
            return;
        StopAllCoroutines();
        StartCoroutine(Press());
    }

    IEnumerator Press()
    {
        float timer = 0;
        while (timer < pressTime)
        {
            timer += Time.deltaTime;
            // Down in the first half, back up in the second.
            float depth = pressDepth * (1 - Mathf.Abs(2 * timer / pressTime - 1));
            transform.localPosition = oriPos + Vector3.down * depth;
            yield return null;
        }
        transform.localPosition = oriPos;
    }

    public void DestroyPlatform()
    {
        Init();
        StopAllCoroutines();
        transform.localPosition = oriPos;
    }
}
