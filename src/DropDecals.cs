/*
 * Keeps a decal fully opaque for 10 seconds after it is enabled. It then fades the alpha over one
 * second and asks PlatformManager to despawn its parent. OnEnable and OnDisable reset the state so
 * each pooled reuse starts fresh.
 */
using UnityEngine;

public class DropDecals : MonoBehaviour {

    float timer = 0f;
    Material mMat;
    public Color oriColor;

    bool isStartHide = false;
    public DropDecals()
    { 
        
    }

    void FixedUpdate()
    {
        if(isStartHide)
        {
            timer += Time.deltaTime;
            // Example: timer 0.5 gives alpha 0.5. The alpha reaches 0 as the timer reaches 1.
            oriColor.a = 1f - timer / 1f;
            mMat.SetColor("_Color", oriColor);
            if (timer > 1f)
            {
                // This call repeats every fixed step after the timer passes 1, until the object is
                // disabled.
                MSingleton<PlatformManager>.Instance.DespawnSingleDropEffect(transform.parent);
            }
        }
    }

    void OnEnable()
    {
        if (mMat == null)
        {
            // The material property makes a per-object copy, so fading one decal leaves the others
            // unchanged.
            mMat = GetComponent<Renderer>().material;
        }
        timer = 0f;
        oriColor.a = 1f;
        mMat.SetColor("_Color", oriColor);
        transform.localRotation = Quaternion.Euler(Vector3.up * Random.Range(0f, 360f));
        isStartHide = false;
        // Cancelling first keeps a re-enable from stacking two pending Hide calls.
        CancelInvoke("Hide");
        Invoke("Hide", 10f);
    }

    void OnDisable()
    {
        timer = 0f;
        oriColor.a = 1f;
        mMat.SetColor("_Color", oriColor);
        isStartHide = false;
        CancelInvoke("Hide");
    }

    void Hide()
    {
        isStartHide = true;
        timer = 0f;
        oriColor.a = 1f;
        mMat.SetColor("_Color", oriColor);
    }
}
