using System.Collections.Generic;

namespace Doodle
{
    /// <summary>
    /// Where UIManagerBase finds window prefabs: Resources.Load(UIPrefabPath + windowPrefabPath[id]).
    /// </summary>
    public static class UICustomDefines
    {
        public const string UIPrefabPath = "UI/";

        // window id -> prefab name under UIPrefabPath (the windows of example-doodle; its top bar, 3, is shown by path only).
        public static Dictionary<int, string> windowPrefabPath = new Dictionary<int, string>
        {
            { 1, "DoodleHome" },
            { 2, "DoodleShop" },
            { 4, "DoodleConfirm" },
        };
    }
}
