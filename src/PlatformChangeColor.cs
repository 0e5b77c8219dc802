/*
 * Recolours a platform part each time its platform is hit: ChangeColor sets the part's material
 * colour to colorArr[index], ResetColor puts back the colour it had at first.
 */
using UnityEngine;

public class PlatformChangeColor : MonoBehaviour
{
    public Color[] colorArr =
    {
        new Color(1f, 1f, 1f, 1f),
        new Color(0.6f, 0.85f, 1f, 1f),
        new Color(1f, 0.8f, 0.4f, 1f),
    };
    private Color oriColor;
    private bool isInit = false;

    // PlatformEntity may reset the colour before this part's own Awake, so it reads it on first use.
    void Init()
    {
        if (isInit)
            return;
        isInit = true;
        oriColor = renderer.material.GetColor("_Color");
    }

    public void ChangeColor(int index)
    {
        Init();
        renderer.material.SetColor("_Color", colorArr[index]);
    }

    public void ResetColor()
    {
        Init();
        renderer.material.SetColor("_Color", oriColor);
    }
}
