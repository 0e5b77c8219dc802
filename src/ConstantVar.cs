/*
 * Resource paths, relative to a Resources folder. ThemeManager.Awake sets the theme ones from the
 * chosen ThemeData before anything loads; the new-layout platform prefix, the trigger platform and
 * the drop effects are the same for every theme.
 */
public static class ConstantVar
{
    // 主题平台文件夹前缀，以 "/" 结尾（ThemeManager 设置）
    public static string ResourcePath_Platform;
    // 新版平台文件夹前缀，以 "/" 结尾，后接 "1/1/" … "2/4/"
    public static string ResourcePath_New_Platform = "Platforms/NewPlatforms/";
    // 触发板（看不见的平台）
    public static string ResourcePath_TriggerPlatform = "Platforms/TriggerPlatform";

    // 主题特效（ThemeManager 设置）
    public static string ResourcePath_Particle_BreakEffect;
    public static string ResourcePath_Particle_SuperBreakEffect;
    public static string ResourcePath_Particle_DropEffect;
    public static string ResourcePath_Particle_PlatformEffect;
    public static string ResourcePath_Particle_DeadEffect;
    public static string ResourcePath_Particle_ShockEffect;

    // 落点贴花，每个预加载 3 个
    public static string[] ResourcePath_Particle_DropEffectArr = new string[] {
        "Particles/DropEffect/DropDecal_01",
        "Particles/DropEffect/DropDecal_02",
    };
}
