#if !UNITY_IOS && !UNITY_ANDROID
using UnityEngine;

// enable to edit in editor
[ExecuteInEditMode]
public class UIWidgetControlLandscape : MonoBehaviour 
{
    private UIWidget uiWidget;

    public int width = 800;
    public int height = 480;

    private float originWidth = 800;
    
    void Awake()
    {
        uiWidget = GetComponent<UIWidget> ();
        
        if (uiWidget != null)
        {
            float screenWidth = ((float)Screen.width / Screen.height) * 480;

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
