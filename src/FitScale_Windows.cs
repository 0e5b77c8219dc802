/*
 * Fits a window laid out for the design resolution into the screen: on a screen narrower than the
 * design aspect the window is scaled down by the ratio of the two aspects, otherwise it keeps 1.
 */
using UnityEngine;

public class FitScale_Windows : MonoBehaviour
{
    public int width = 480;
    public int height = 800;

    public float GetRatio()
    {
        float screenAspect = (float)Screen.width / Screen.height;
        return Mathf.Min(1f, screenAspect / ((float)width / height));
    }
}
