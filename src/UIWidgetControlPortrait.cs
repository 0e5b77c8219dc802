#if !UNITY_IOS && !UNITY_ANDROID
using UnityEngine;

// enable to edit in editor
[ExecuteInEditMode]
public class UIWidgetControlPortrait : MonoBehaviour 
{
    private UIWidget uiWidget;

    public int width = 480;
    public int height = 800;

    private float originWidth = 480;

    void Awake()
    {
        uiWidget = GetComponent<UIWidget> ();

        if (uiWidget != null)
        {
            float screenWidth = ((float)Screen.width / Screen.height) * 800;
            int with = Mathf.FloorToInt( screenWidth * (width / originWidth) );

            if (with != uiWidget.width) 
            {
                uiWidget.width = with;
                uiWidget.height = height;
            }
        }
    }

    // Update is called once per frame
    void Update () {
    }
}
#endif
