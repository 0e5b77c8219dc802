/*
 * The guide animation of a platform part: each time the platform is hit the part swells a little
 * and settles back to its own scale.
 */
using UnityEngine;
using System.Collections;

public class PlatformPartAnimator : MonoBehaviour
{
    public float swell = 0.1f;
    public float duration = 0.3f;
    private Vector3 oriScale;
    private bool isInit = false;

    public void Play()
    {
        if (!isInit)
        {
            isInit = true;
            oriScale = transform.localScale;
        }
        StopAllCoroutines();
        StartCoroutine(PlayCor());
    }

    IEnumerator PlayCor()
    {
        float timer = 0;
        while (timer < duration)
        {
            timer += Time.deltaTime;
            transform.localScale = oriScale * (1 + swell * Mathf.Sin(Mathf.PI * Mathf.Min(1f, timer / duration)));
            yield return null;
        }
        transform.localScale = oriScale;
    }
}
