using System.Collections.Generic;

namespace Doodle
{
    /// <summary>
    /// Where UIManagerBase finds window prefabs: Resources.Load(UIPrefabPath + windowPrefabPath[id]).
    /// </summary>
    public static class UICustomDefines
    {
        public const string UIPrefabPath = "UI/";

        // window id -> prefab name under UIPrefabPath; filled when windows are added.
        public static Dictionary<int, string> windowPrefabPath = new Dictionary<int, string>();
    }
}
