/*
 * Applies one visual theme at startup. ThemeData holds a theme's resource paths, scene objects and
 * feature flags. ThemeManager.Awake picks the entry for themeType and copies its paths into
 * ConstantVar and its cylinder height into the PlatformManager. It then shows that theme's light,
 * ball, trail and light point while hiding the other themes' ones, and keeps its flags for other
 * code to read through read-only properties. The paths are written in Awake, so code that loads
 * from ConstantVar must run after it.
 */
using UnityEngine;


/// <summary>
/// One entry per theme, edited in the inspector. The array is indexed by the ThemeType value, so
/// entry order must follow the enum.
/// </summary>
[System.Serializable]
public class ThemeData
{
    public ThemeType themeType;
    public string platformsPath;
    public string breakEffectPath;
    public string superBreakEffectPath;
    /* 球穿越牌子后，牌子能落下去 */
    public string dropEffectPath;
    /* 球死亡的特效 */
    public string deadEffectPath;
    /* 球是否碰到牌子会有点震动 */
    public string platformEffectPath;
    /* 震荡效果 */
    public string shockEffectPath;
    /* 灯光特效 */
    public GameObject light;
    /* 背景是个平面，显示一个自己的背景 */
    public Texture bg;
    /* 小球本身的样子 */
    public GameObject ball;
    /* 小球轨迹 */
    public GameObject trail;
    /* 灯光特效 */
    public GameObject lightPoint;
    /* 牌子高度 */
    public float cylinderHeight;
    /* 球碰到牌子会有一点震动 */
    public bool isShowPlatformEffect;
    /* 进入主题中会有特效反馈 */
    public bool isShowProcessEffect;
    /* 球穿过牌子会有一个碎的过渡效果 */
    public bool isShowBreakEffect;
    /* 牌子是否可以旋转 */
    public bool isCylinderRotate;
    /* 牌子太远之后消失 */
    public bool isExitCylinder;
    /* 穿过会有掉落效果 */
    public bool isShowDropEffect;
    public bool isShowFireEffect;
    /* 牌子高度是否固定 */
    public bool isFixedHeightCylinder;
}

public class ThemeManager : MSingleton<ThemeManager> {

	public ThemeType themeType = ThemeType.Glow01;

	/// <summary>
	/// Must have an entry at index (int)themeType, or Awake throws IndexOutOfRangeException.
	/// </summary>
	public ThemeData[] tenmeData;

	public UITexture bgUITexture;

	public Material bgMat;

	public GameObject cylindersParent;

    public PlatformManager platformManager;

    bool isShowPlatformEffect;

    public bool IsShowPlatformEffect
    {
        get { return isShowPlatformEffect; }
    }

    bool isShowProcessEffect;

    public bool IsShowProcessEffect
    {
        get { return isShowProcessEffect; }
    }

    bool isShowBreakEffect;

    public bool IsShowBreakEffect
    {
        get { return isShowBreakEffect; }
    }

    bool isCylinderRotate;

    public bool IsCylinderRotate
    {
        get { return isCylinderRotate; }
    }

    bool isExitCylinder;

    public bool IsExitCylinder
    {
        get { return isExitCylinder; }
    }

    bool isShowDropEffect;

    public bool IsShowDropEffect
    {
        get { return isShowDropEffect; }
    }

    bool isShowFireEffect;

    public bool IsShowFireEffect
    {
        get { return isShowFireEffect; }
    }

    bool isFixedHeightCylinder;

    public bool IsFixedHeightCylinder
    {
        get { return isFixedHeightCylinder; }
    }

    void Awake()
    {
        base.Awake();

        int currThemeType = (int)themeType;

        ThemeData tempThemeData = tenmeData[currThemeType];

        ConstantVar.ResourcePath_Platform = tempThemeData.platformsPath;
        ConstantVar.ResourcePath_Particle_BreakEffect = tempThemeData.breakEffectPath;
        ConstantVar.ResourcePath_Particle_SuperBreakEffect = tempThemeData.superBreakEffectPath;
        ConstantVar.ResourcePath_Particle_DropEffect = tempThemeData.dropEffectPath;
        ConstantVar.ResourcePath_Particle_PlatformEffect = tempThemeData.platformEffectPath;
        ConstantVar.ResourcePath_Particle_DeadEffect = tempThemeData.deadEffectPath;
        ConstantVar.ResourcePath_Particle_ShockEffect = tempThemeData.shockEffectPath;

        platformManager.CylinderHeight = tempThemeData.cylinderHeight;

        GameObject preTempLight = null;
        GameObject preTempBall = null;
        GameObject preTempTrail = null;
        GameObject preTheLightPoint = null;

        // Objects may be shared between themes. Entries before the selected one are hidden
        // unconditionally, because the pre* references are still null. The selected entry then
        // re-activates its own objects, and later entries skip any object identical to the
        // selected one's. For example, a ball used by themes 0 and 2 with theme 2 selected is
        // hidden at i = 0 and shown again at i = 2.
        for (int i = 0; i < tenmeData.Length; i++)
        {
            if (i == currThemeType)
            {
                NGUITools.SetActive(tenmeData[i].light, true);
                preTempLight = tenmeData[i].light;
                NGUITools.SetActive(tenmeData[i].ball, true);
                preTempBall = tenmeData[i].ball;
                NGUITools.SetActive(tenmeData[i].trail, true);
                preTempTrail = tenmeData[i].trail;
                NGUITools.SetActive(tenmeData[i].lightPoint, true);
                preTheLightPoint = tenmeData[i].lightPoint;
                continue;
            }

            if (preTempLight != tenmeData[i].light)
            {
                NGUITools.SetActive(tenmeData[i].light, false);
            }
            if (preTempBall != tenmeData[i].ball)
            {
                NGUITools.SetActive(tenmeData[i].ball, false);
            }
            if (preTempTrail != tenmeData[i].trail)
            {
                NGUITools.SetActive(tenmeData[i].trail, false);
            }
            if (preTheLightPoint != tenmeData[i].lightPoint)
            {
                NGUITools.SetActive(tenmeData[i].lightPoint, false);
            }
        }

        // The flags are copied once, so changing themeType after Awake leaves the properties
        // unchanged.
        isShowPlatformEffect = tempThemeData.isShowPlatformEffect;
        isShowProcessEffect = tempThemeData.isShowProcessEffect;
        isShowBreakEffect = tempThemeData.isShowBreakEffect;
        isCylinderRotate = tempThemeData.isCylinderRotate;
        isExitCylinder = tempThemeData.isExitCylinder;
        isShowDropEffect = tempThemeData.isShowDropEffect;
        isShowFireEffect = tempThemeData.isShowFireEffect;
        isFixedHeightCylinder = tempThemeData.isFixedHeightCylinder;

        // When cylinders do not rotate, their parent is moved to the scene root, so it no longer
        // inherits transforms from its former parent.
        if (!tempThemeData.isCylinderRotate)
        {
            cylindersParent.transform.SetParent(null);
        }
    }

	void Start () {
	}
}
