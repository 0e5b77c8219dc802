/*
 * Hands out Resources paths of platform prefabs for level building. Paths are picked at random
 * from tier folders (start, easy, normal, hard, very hard), their special variants and two newer
 * prefab sets, plus fixed start, finish and cylinder pieces. Each folder's prefab names are read
 * through GetName into a static array the first time a method needs them, and later calls reuse
 * that array. The tier getters and GetAllPath share this lazily filled cache and can be called in
 * any order. ABTest switches send calls to placeholder art in the art test scene, or to the newer
 * sets when that experiment is on.
 */
using UnityEngine;

public class PlatformPath
{
    /// <summary>
    /// Chooses a zCylinder prefab in GetCylinderPath(CylinderHeightType). height15, height16 and
    /// height17 map to loaded names 0, 1 and 2, and the last branch maps to name 3.
    /// </summary>
    public enum CylinderHeightType
    {
        height15,
        height16,
        height17,
        height18,
    }
    /// <summary>
    /// Mapped to paths by explicit comparisons in GetCylinderPathNew, not by the members' declared
    /// order. height180 is reached through the final else branch, which also catches any other
    /// value.
    /// </summary>
    public enum CylinderHeightTypeNew
    {
        height150,
        height175,
        height180,
        height160,
        height170,
    }

    /// <summary>
    /// Prefab names only, not full paths. Each getter adds its folder path in front of the chosen
    /// name when it returns it.
    /// </summary>
    private static string[] easyName;
    private static string[] normalName;
    private static string[] hardName;
    private static string[] veryHardName;

    /// <summary>
    /// Full paths cached after the first lookup. Each one is built from the first name that
    /// Resources.LoadAll returns for its folder.
    /// </summary>
    private static string cylinderPath;
    private static string firstPlatformPath;
    private static string lastPlatformPath;

    /// <summary>
    /// Names from the *_special folders, filled either by the special getters or by GetAllPath,
    /// whichever runs first.
    /// </summary>
    private static string[] startSpecialName;
    private static string[] easySpecialName;
    private static string[] normalSpecialName;
    private static string[] hardSpecialName;
    private static string[] veryHardSpecialName;

    /// <summary>
    /// Names from the first newer set under ResourcePath_New_Platform + "1/&lt;n&gt;/". The getters
    /// read folders 1 to 4 for the start, easy, normal and hard tiers.
    /// </summary>
    private static string[] newStartName;
    private static string[] newEasyName;
    private static string[] newNormalName;
    private static string[] newHardName;
    private static string[] newVeryHardName;
    /// <summary>
    /// The same tiers from the second newer set under "2/&lt;n&gt;/". From level 3 on, the tier
    /// getters draw from both sets as one pool.
    /// </summary>
    private static string[] newStartName1;
    private static string[] newEasyName1;
    private static string[] newNormalName1;
    private static string[] newHardName1;
    private static string[] newVeryHardName1;

    private static string[] startName = null;
    public static string GetStartPath()
    {
        // In the art test scene every tier getter returns a placeholder and loads no folder.
        if (ABTest.IsArtTestScene())
        {
            return GetTempPlatformPath();
        }

        if (startName == null)
        {
            // The original start names are loaded before the experiment check. They are therefore
            // cached even when the newer sets supply the result.
            startName = GetName(ConstantVar.ResourcePath_Platform + "1begin/");
        }
        // With the newer-set experiment on, both newer lists are filled before the level check.
        // This happens even when only the first set will be used.
        if (ABTest.IsNewPathPlatform())
        {
            if (newStartName == null)
            {
                newStartName = GetName(ConstantVar.ResourcePath_New_Platform + "1/1/");
            }
            if (newStartName1 == null)
            {
                newStartName1 = GetName(ConstantVar.ResourcePath_New_Platform + "2/1/");
            }
            // Levels up to 2 (CURRLEVEL <= 2, which includes 0 or negative values) draw only from
            // the first newer set.
            if (PlayerPrefsManger.CURRLEVEL <= 2)
            {
                return ConstantVar.ResourcePath_New_Platform + "1/1/" + newStartName[Random.Range(0, newStartName.Length)];
            }

            // Draws one index over both sets combined, so every prefab is equally likely whichever
            // set holds it. The integer Random.Range excludes its upper bound: with 3 names in set
            // 1 and 2 in set 2, index runs from 0 to 4.
            int index = Random.Range(0, newStartName.Length + newStartName1.Length);

            // Indexes below the first set's length select from the first set directly.
            if (index < newStartName.Length)
            {
                return ConstantVar.ResourcePath_New_Platform + "1/1/" + newStartName[index];
            }
            else
            {
                // Shifts the index into the second set. In the example above, index 3 becomes
                // newStartName1[3 - 3] = newStartName1[0].
                return ConstantVar.ResourcePath_New_Platform + "2/1/" + newStartName1[index - newStartName.Length];

            }

        }

        // An empty folder leaves no valid index, so each folder read by these getters must hold at
        // least one prefab.
        return ConstantVar.ResourcePath_Platform + "1begin/" + startName[Random.Range(0, startName.Length)];
    }

    /// <summary>
    /// Follows the same flow as GetStartPath with the easy folders: placeholder check, lazy load,
    /// newer sets split by level, otherwise the original easy folder.
    /// </summary>
    public static string GetEasyPath()
    {
        if (ABTest.IsArtTestScene())
        {
            return GetTempPlatformPath();
        }

        if (easyName == null)
        {
            easyName = GetName(ConstantVar.ResourcePath_Platform + "2easy/");
        }

        if (ABTest.IsNewPathPlatform())
        {
            if (newEasyName == null)
            {
                newEasyName = GetName(ConstantVar.ResourcePath_New_Platform + "1/2/");
            }
            if (newEasyName1 == null)
            {
                newEasyName1 = GetName(ConstantVar.ResourcePath_New_Platform + "2/2/");
            }

            if (PlayerPrefsManger.CURRLEVEL <= 2)
            {
                return ConstantVar.ResourcePath_New_Platform + "1/2/" + newEasyName[Random.Range(0, newEasyName.Length)];
            }
            // The same combined draw over both newer easy lists as in GetStartPath.
            int index = Random.Range(0, newEasyName.Length + newEasyName1.Length);

            if (index < newEasyName.Length)
            {
                return ConstantVar.ResourcePath_New_Platform + "1/2/" + newEasyName[index];
            }
            else
            {
                return ConstantVar.ResourcePath_New_Platform + "2/2/" + newEasyName1[index - newEasyName.Length];

            }
        }

        return ConstantVar.ResourcePath_Platform + "2easy/" + easyName[Random.Range(0, easyName.Length)];
    }

    /// <summary>
    /// Follows the same flow as GetStartPath with the normal folders.
    /// </summary>
    public static string GetNormalPath()
    {
        if (ABTest.IsArtTestScene())
        {
            return GetTempPlatformPath();
        }

        if (normalName == null)
        {
            normalName = GetName(ConstantVar.ResourcePath_Platform + "3normal/");
        }

        if (ABTest.IsNewPathPlatform())
        {
            if (newNormalName == null)
            {
                newNormalName = GetName(ConstantVar.ResourcePath_New_Platform + "1/3/");
            }
            if (newNormalName1 == null)
            {
                newNormalName1 = GetName(ConstantVar.ResourcePath_New_Platform + "2/3/");
            }
            if (PlayerPrefsManger.CURRLEVEL <= 2)
            {
                return ConstantVar.ResourcePath_New_Platform + "1/3/" + newNormalName[Random.Range(0, newNormalName.Length)];
            }

            int index = Random.Range(0, newNormalName.Length + newNormalName1.Length);

            if (index < newNormalName.Length)
            {
                return ConstantVar.ResourcePath_New_Platform + "1/3/" + newNormalName[index];
            }
            else
            {
                return ConstantVar.ResourcePath_New_Platform + "2/3/" + newNormalName1[index - newNormalName.Length];

            }


        }


        return ConstantVar.ResourcePath_Platform + "3normal/" + normalName[Random.Range(0, normalName.Length)];
    }

    /// <summary>
    /// Follows the same flow as GetStartPath with the hard folders.
    /// </summary>
    public static string GetHardPath()
    {
        if (ABTest.IsArtTestScene())
        {
            return GetTempPlatformPath();
        }

        if (hardName == null)
        {
            hardName = GetName(ConstantVar.ResourcePath_Platform + "4hard/");
        }

        if (ABTest.IsNewPathPlatform())
        {
            if (newHardName == null)
            {
                newHardName = GetName(ConstantVar.ResourcePath_New_Platform + "1/4/");
            }
            if (newHardName1 == null)
            {
                newHardName1 = GetName(ConstantVar.ResourcePath_New_Platform + "2/4/");
            }
            if (PlayerPrefsManger.CURRLEVEL <= 2)
            {
                return ConstantVar.ResourcePath_New_Platform + "1/4/" + newHardName[Random.Range(0, newHardName.Length)];
            }

            int index = Random.Range(0, newHardName.Length + newHardName1.Length);

            if (index < newHardName.Length)
            {
                return ConstantVar.ResourcePath_New_Platform + "1/4/" + newHardName[index];
            }
            else
            {
                return ConstantVar.ResourcePath_New_Platform + "2/4/" + newHardName1[index - newHardName.Length];

            }


        }





        return ConstantVar.ResourcePath_Platform + "4hard/" + hardName[Random.Range(0, hardName.Length)];
    }

    /// <summary>
    /// Has no newer-set branch. Outside the art test scene, the very hard tier always comes from
    /// the original folder, whatever the experiment switch says.
    /// </summary>
    public static string GetVeryHardPath()
    {
        if (ABTest.IsArtTestScene())
        {
            return GetTempPlatformPath();
        }

        if (veryHardName == null)
        {
            veryHardName = GetName(ConstantVar.ResourcePath_Platform + "5veryhard/");
        }

        return ConstantVar.ResourcePath_Platform + "5veryhard/" + veryHardName[Random.Range(0, veryHardName.Length)];
    }

    /// <summary>
    /// Caches only the first zCylinder name. The art test scene gets a fixed placeholder and leaves
    /// the cache untouched.
    /// </summary>
    public static string GetCylinderPath()
    {
        if (ABTest.IsArtTestScene())
        {
            return GetTempCylinderPath();
        }

        if (cylinderPath == null)
        {
            cylinderPath = ConstantVar.ResourcePath_Platform + "zCylinder/" + GetName(ConstantVar.ResourcePath_Platform + "zCylinder/")[0];
        }
        return cylinderPath;
    }

    /// <summary>
    /// Needs at least four prefabs in zCylinder. Unlike GetCylinderPath(), this reloads the folder
    /// on every call and does not check the art test switch.
    /// </summary>
    public static string GetCylinderPath(CylinderHeightType cylinderHeightType)
    {
        if (cylinderHeightType == CylinderHeightType.height15)
        {
            return ConstantVar.ResourcePath_Platform + "zCylinder/" + GetName(ConstantVar.ResourcePath_Platform + "zCylinder/")[0];
        }
        else if (cylinderHeightType == CylinderHeightType.height16)
        {
            return ConstantVar.ResourcePath_Platform + "zCylinder/" + GetName(ConstantVar.ResourcePath_Platform + "zCylinder/")[1];
        }
        else if (cylinderHeightType == CylinderHeightType.height17)
        {
            return ConstantVar.ResourcePath_Platform + "zCylinder/" + GetName(ConstantVar.ResourcePath_Platform + "zCylinder/")[2];
        }
        else
        {
            return ConstantVar.ResourcePath_Platform + "zCylinder/" + GetName(ConstantVar.ResourcePath_Platform + "zCylinder/")[3];
        }
    }

    /// <summary>
    /// Returns fixed paths that depend neither on the ABTest switches nor on any folder's contents.
    /// </summary>
    public static string GetCylinderPathNew(CylinderHeightTypeNew type)
    {
        if (type == CylinderHeightTypeNew.height150)
        {
            return "Platforms/FixedHeightCylinders/zhuzi_150";
        }
        else if (type == CylinderHeightTypeNew.height175)
        {
            return "Platforms/FixedHeightCylinders/zhuzi_175";
        }
        else if (type == CylinderHeightTypeNew.height160)
        {
            return "Platforms/FixedHeightCylinders/zhuzi_160";

        }
        else if (type == CylinderHeightTypeNew.height170)
        {
            return "Platforms/FixedHeightCylinders/zhuzi_170";

        }
        else
        {
            return "Platforms/FixedHeightCylinders/zhuzi_180";
        }
    }

    /// <summary>
    /// In the art test scene this returns the start placeholder. Otherwise the first zStart name is
    /// cached on the first call and reused after that.
    /// </summary>
    public static string GetFirstPlatformPath()
    {
        if (ABTest.IsArtTestScene())
        {
            return GetTempStartPlatformPath();
        }

        if (firstPlatformPath == null)
        {
            firstPlatformPath = ConstantVar.ResourcePath_Platform + "zStart/" + GetName(ConstantVar.ResourcePath_Platform + "zStart/")[0];
        }
        return firstPlatformPath;
    }

    /// <summary>
    /// Works like GetFirstPlatformPath, using the zSuccess folder and the finish placeholder.
    /// </summary>
    public static string GetLastPlatformPath()
    {
        if (ABTest.IsArtTestScene())
        {
            return GetTempLastPlatformPath();
        }

        if (lastPlatformPath == null)
        {
            lastPlatformPath = ConstantVar.ResourcePath_Platform + "zSuccess/" + GetName(ConstantVar.ResourcePath_Platform + "zSuccess/")[0];
        }
        return lastPlatformPath;
    }

    /// <summary>
    /// Loads every GameObject in the Resources folder and returns only their names, in load order.
    /// An empty or missing folder gives an empty array, never null. Because of that, the null
    /// checks in the callers load each cached folder at most once.
    /// </summary>
    private static string[] GetName(string path)
    {
        GameObject[] platform = Resources.LoadAll<GameObject>(path);
        string[] str = new string[platform.Length];
        for (int i = 0; i < platform.Length; i++)
        {
            str[i] = platform[i].name;
        }
        return str;
    }

    /// <summary>
    /// Builds one array of every platform path without checking the ABTest switches. It first fills
    /// any list still null, so the result is the same whichever getters ran before. Order in the
    /// array: the five original tiers, their five special variants, the first newer set's four
    /// tiers, the second set's four tiers, then start, finish and the cylinder slots.
    /// </summary>
    public static string[] GetAllPath()
    {
        if (startName == null)
        {
            startName = GetName(ConstantVar.ResourcePath_Platform + "1begin/");
        }

        if (easyName == null)
        {
            easyName = GetName(ConstantVar.ResourcePath_Platform + "2easy/");
        }

        if (normalName == null)
        {
            normalName = GetName(ConstantVar.ResourcePath_Platform + "3normal/");
        }

        if (hardName == null)
        {
            hardName = GetName(ConstantVar.ResourcePath_Platform + "4hard/");
        }

        if (veryHardName == null)
        {
            veryHardName = GetName(ConstantVar.ResourcePath_Platform + "5veryhard/");
        }

        if (firstPlatformPath == null)
        {
            firstPlatformPath = ConstantVar.ResourcePath_Platform + "zStart/" + GetName(ConstantVar.ResourcePath_Platform + "zStart/")[0];
        }

        if (lastPlatformPath == null)
        {
            lastPlatformPath = ConstantVar.ResourcePath_Platform + "zSuccess/" + GetName(ConstantVar.ResourcePath_Platform + "zSuccess/")[0];
        }

        #region

        // The special lists are loaded here because the copy loops below need all of them
        // non-null.
        if (startSpecialName == null)
        {
            startSpecialName = GetName(ConstantVar.ResourcePath_Platform + "1begin_special/");
        }

        if (easySpecialName == null)
        {
            easySpecialName = GetName(ConstantVar.ResourcePath_Platform + "2easy_special/");
        }

        if (normalSpecialName == null)
        {
            normalSpecialName = GetName(ConstantVar.ResourcePath_Platform + "3normal_special/");
        }

        if (hardSpecialName == null)
        {
            hardSpecialName = GetName(ConstantVar.ResourcePath_Platform + "4hard_special/");
        }

        if (veryHardSpecialName == null)
        {
            veryHardSpecialName = GetName(ConstantVar.ResourcePath_Platform + "5veryhard_special/");
        }
        #endregion
        #region
        // Load order here does not matter. Slot order in the result is fixed by the copy loops
        // that follow.
        if (newStartName == null)
        {
            newStartName = GetName(ConstantVar.ResourcePath_New_Platform + "1/1/");
        }
        if (newEasyName == null)
        {
            newEasyName = GetName(ConstantVar.ResourcePath_New_Platform + "1/2/");
        }
        if (newNormalName == null)
        {
            newNormalName = GetName(ConstantVar.ResourcePath_New_Platform + "1/3/");
        }
        if (newHardName == null)
        {
            newHardName = GetName(ConstantVar.ResourcePath_New_Platform + "1/4/");
        }
        if (newStartName1 == null)
        {
            newStartName1 = GetName(ConstantVar.ResourcePath_New_Platform + "2/1/");
        }
        if (newEasyName1 == null)
        {
            newEasyName1 = GetName(ConstantVar.ResourcePath_New_Platform + "2/2/");
        }
        if (newNormalName1 == null)
        {
            newNormalName1 = GetName(ConstantVar.ResourcePath_New_Platform + "2/3/");
        }
        if (newHardName1 == null)
        {
            newHardName1 = GetName(ConstantVar.ResourcePath_New_Platform + "2/4/");
        }
        #endregion

        // The extra 6 slots hold the start path, the finish path and up to four cylinder paths
        // after the 18 name lists.
        string[] str = new string[startName.Length + easyName.Length + normalName.Length + hardName.Length + veryHardName.Length
            + startSpecialName.Length + easySpecialName.Length + normalSpecialName.Length + hardSpecialName.Length + veryHardSpecialName.Length
            + newStartName.Length + newEasyName.Length + newNormalName.Length + newHardName.Length + newStartName1.Length + newEasyName1.Length + newNormalName1.Length + newHardName1.Length
            + 6];

        // Each loop writes its list at an offset equal to the summed lengths of all lists before
        // it. The terms appear in varying order but give the same sum. Example: 2 start and 3 easy
        // names put easy at indexes 2 to 4 and normal from 5.
        for (int i = 0; i < startName.Length; i++)
        {
            str[i] = ConstantVar.ResourcePath_Platform + "1begin/" + startName[i];
        }

        for (int i = 0; i < easyName.Length; i++)
        {
            str[startName.Length + i] = ConstantVar.ResourcePath_Platform + "2easy/" + easyName[i];
        }

        for (int i = 0; i < normalName.Length; i++)
        {
            str[easyName.Length + startName.Length + i] = ConstantVar.ResourcePath_Platform + "3normal/" + normalName[i];
        }

        for (int i = 0; i < hardName.Length; i++)
        {
            str[normalName.Length + easyName.Length + startName.Length + i] = ConstantVar.ResourcePath_Platform + "4hard/" + hardName[i];
        }

        for (int i = 0; i < veryHardName.Length; i++)
        {
            // Very hard comes after the other four original tiers, matching the length term used
            // in the size.
            str[hardName.Length + normalName.Length + easyName.Length + startName.Length + i] = ConstantVar.ResourcePath_Platform + "5veryhard/" + veryHardName[i];
        }

        #region
        for (int i = 0; i < startSpecialName.Length; i++)
        {
            // The special lists start once all five original tiers are placed.
            str[hardName.Length + normalName.Length + easyName.Length + startName.Length + veryHardName.Length + i]
                = ConstantVar.ResourcePath_Platform + "1begin_special/" + startSpecialName[i];
        }

        for (int i = 0; i < easySpecialName.Length; i++)
        {
            str[hardName.Length + normalName.Length + easyName.Length + startName.Length + veryHardName.Length
                + startSpecialName.Length + i] = ConstantVar.ResourcePath_Platform + "2easy_special/" + easySpecialName[i];
        }

        for (int i = 0; i < normalSpecialName.Length; i++)
        {
            str[hardName.Length + normalName.Length + easyName.Length + startName.Length + veryHardName.Length
                + startSpecialName.Length + easySpecialName.Length + i] = ConstantVar.ResourcePath_Platform + "3normal_special/" + normalSpecialName[i];
        }

        for (int i = 0; i < hardSpecialName.Length; i++)
        {
            str[hardName.Length + normalName.Length + easyName.Length + startName.Length + veryHardName.Length
                + startSpecialName.Length + easySpecialName.Length + normalSpecialName.Length + i] = ConstantVar.ResourcePath_Platform + "4hard_special/" + hardSpecialName[i];
        }

        for (int i = 0; i < veryHardSpecialName.Length; i++)
        {
            str[hardName.Length + normalName.Length + easyName.Length + startName.Length + veryHardName.Length
                + startSpecialName.Length + easySpecialName.Length + normalSpecialName.Length + hardSpecialName.Length + i] = ConstantVar.ResourcePath_Platform + "5veryhard_special/" + veryHardSpecialName[i];
        }
        #endregion

        #region
        for (int i = 0; i < newStartName.Length; i++)
        {
            // The newer sets follow all ten original lists. The first set's tiers come before the
            // second set's.
            str[hardName.Length + normalName.Length + easyName.Length + startName.Length + veryHardName.Length
                + startSpecialName.Length + easySpecialName.Length + normalSpecialName.Length + hardSpecialName.Length + veryHardSpecialName.Length + i
                ] = ConstantVar.ResourcePath_New_Platform + "1/1/" + newStartName[i];
        }

        for (int i = 0; i < newEasyName.Length; i++)
        {
            str[hardName.Length + normalName.Length + easyName.Length + startName.Length + veryHardName.Length
                + startSpecialName.Length + easySpecialName.Length + normalSpecialName.Length + hardSpecialName.Length + veryHardSpecialName.Length + newStartName.Length
                + i] = ConstantVar.ResourcePath_New_Platform + "1/2/" + newEasyName[i];
        }

        for (int i = 0; i < newNormalName.Length; i++)
        {
            str[hardName.Length + normalName.Length + easyName.Length + startName.Length + veryHardName.Length
                + startSpecialName.Length + easySpecialName.Length + normalSpecialName.Length + hardSpecialName.Length + veryHardSpecialName.Length + newStartName.Length
                + newEasyName.Length
                + i] = ConstantVar.ResourcePath_New_Platform + "1/3/" + newNormalName[i];
        }

        for (int i = 0; i < newHardName.Length; i++)
        {
            str[hardName.Length + normalName.Length + easyName.Length + startName.Length + veryHardName.Length
                + startSpecialName.Length + easySpecialName.Length + normalSpecialName.Length + hardSpecialName.Length + veryHardSpecialName.Length + newStartName.Length
                + newEasyName.Length + newNormalName.Length
                +
                i] = ConstantVar.ResourcePath_New_Platform + "1/4/" + newHardName[i];
        }

        for (int i = 0; i < newStartName1.Length; i++)
        {
            // The second newer set begins after the first set's four tiers.
            str[hardName.Length + normalName.Length + easyName.Length + startName.Length + veryHardName.Length
                + startSpecialName.Length + easySpecialName.Length + normalSpecialName.Length + hardSpecialName.Length + veryHardSpecialName.Length + newStartName.Length
                + newEasyName.Length + newNormalName.Length + newHardName.Length
                + i
                ] = ConstantVar.ResourcePath_New_Platform + "2/1/" + newStartName1[i];
        }

        for (int i = 0; i < newEasyName1.Length; i++)
        {
            str[hardName.Length + normalName.Length + easyName.Length + startName.Length + veryHardName.Length
                + startSpecialName.Length + easySpecialName.Length + normalSpecialName.Length + hardSpecialName.Length + veryHardSpecialName.Length + newStartName.Length
                + newEasyName.Length + newNormalName.Length + newHardName.Length + newStartName1.Length
                + i] = ConstantVar.ResourcePath_New_Platform + "2/2/" + newEasyName1[i];
        }

        for (int i = 0; i < newNormalName1.Length; i++)
        {
            str[hardName.Length + normalName.Length + easyName.Length + startName.Length + veryHardName.Length
                + startSpecialName.Length + easySpecialName.Length + normalSpecialName.Length + hardSpecialName.Length + veryHardSpecialName.Length + newStartName.Length
                + newEasyName.Length + newNormalName.Length + newHardName.Length + newStartName1.Length + newEasyName1.Length
                +
                i] = ConstantVar.ResourcePath_New_Platform + "2/3/" + newNormalName1[i];
        }

        for (int i = 0; i < newHardName1.Length; i++)
        {
            str[hardName.Length + normalName.Length + easyName.Length + startName.Length + veryHardName.Length
                + startSpecialName.Length + easySpecialName.Length + normalSpecialName.Length + hardSpecialName.Length + veryHardSpecialName.Length + newStartName.Length
                + newEasyName.Length + newNormalName.Length + newHardName.Length + newStartName1.Length + newEasyName1.Length + newNormalName1.Length
                + i
                ] = ConstantVar.ResourcePath_New_Platform + "2/4/" + newHardName1[i];
        }


        #endregion

        // temp is the first index past all 18 name lists, where the fixed slots begin.
        int temp = hardName.Length + normalName.Length + easyName.Length + startName.Length + veryHardName.Length
            + startSpecialName.Length + easySpecialName.Length + normalSpecialName.Length + hardSpecialName.Length + veryHardSpecialName.Length
            + newStartName.Length + newEasyName.Length + newNormalName.Length + newHardName.Length + newStartName1.Length + newEasyName1.Length + newNormalName1.Length + newHardName1.Length;

        str[temp] = firstPlatformPath;
        str[temp + 1] = lastPlatformPath;
        // Reloads zCylinder here instead of reading cylinderPath. This slot always gets the
        // folder's first name, even if GetCylinderPath was never called.
        str[temp + 2] = ConstantVar.ResourcePath_Platform + "zCylinder/" + GetName(ConstantVar.ResourcePath_Platform + "zCylinder/")[0];

        // With exactly one cylinder prefab, the three spare slots are cut off. The copy keeps the
        // names plus start, finish and the single cylinder. Example: 40 names give a 46-slot array
        // trimmed to 43.
        if (GetName(ConstantVar.ResourcePath_Platform + "zCylinder/").Length == 1)
        {
            string[] strNew = new string[str.Length - 3];
            for (int i = 0; i < strNew.Length; i++)
            {
                strNew[i] = str[i];
            }
            return strNew;
        }

        // Otherwise slots temp+3 to temp+5 take cylinder names 1 to 3. These are the same indexes
        // that GetCylinderPath(CylinderHeightType) reads.
        str[temp + 3] = ConstantVar.ResourcePath_Platform + "zCylinder/" + GetName(ConstantVar.ResourcePath_Platform + "zCylinder/")[1];
        str[temp + 4] = ConstantVar.ResourcePath_Platform + "zCylinder/" + GetName(ConstantVar.ResourcePath_Platform + "zCylinder/")[2];
        str[temp + 5] = ConstantVar.ResourcePath_Platform + "zCylinder/" + GetName(ConstantVar.ResourcePath_Platform + "zCylinder/")[3];

        return str;
    }

    #region
    /// <summary>
    /// Each special getter picks uniformly from one folder, with no level split and no newer-set
    /// branch. The art test scene still returns a placeholder first.
    /// </summary>
    public static string GetStartSpecialPath()
    {
        if (ABTest.IsArtTestScene())
        {
            return GetTempPlatformPath();
        }

        if (startSpecialName == null)
        {
            startSpecialName = GetName(ConstantVar.ResourcePath_Platform + "1begin_special/");
        }

        return ConstantVar.ResourcePath_Platform + "1begin_special/" + startSpecialName[Random.Range(0, startSpecialName.Length)];
    }

    public static string GetEasySpecialPath()
    {
        if (ABTest.IsArtTestScene())
        {
            return GetTempPlatformPath();
        }

        if (easySpecialName == null)
        {
            easySpecialName = GetName(ConstantVar.ResourcePath_Platform + "2easy_special/");
        }

        return ConstantVar.ResourcePath_Platform + "2easy_special/" + easySpecialName[Random.Range(0, easySpecialName.Length)];
    }

    public static string GetNormalSpecialPath()
    {
        if (ABTest.IsArtTestScene())
        {
            return GetTempPlatformPath();
        }

        if (normalSpecialName == null)
        {
            normalSpecialName = GetName(ConstantVar.ResourcePath_Platform + "3normal_special/");
        }

        return ConstantVar.ResourcePath_Platform + "3normal_special/" + normalSpecialName[Random.Range(0, normalSpecialName.Length)];
    }

    public static string GetHardSpecialPath()
    {
        if (ABTest.IsArtTestScene())
        {
            return GetTempPlatformPath();
        }

        if (hardSpecialName == null)
        {
            hardSpecialName = GetName(ConstantVar.ResourcePath_Platform + "4hard_special/");
        }

        return ConstantVar.ResourcePath_Platform + "4hard_special/" + hardSpecialName[Random.Range(0, hardSpecialName.Length)];
    }

    public static string GetVeryHardSpecialPath()
    {
        if (ABTest.IsArtTestScene())
        {
            return GetTempPlatformPath();
        }

        if (veryHardSpecialName == null)
        {
            veryHardSpecialName = GetName(ConstantVar.ResourcePath_Platform + "5veryhard_special/");
        }

        return ConstantVar.ResourcePath_Platform + "5veryhard_special/" + veryHardSpecialName[Random.Range(0, veryHardSpecialName.Length)];
    }
    #endregion 

    #region 美术资源调试

    private static string GetTempPlatformPath()
    {
        // Random.Range(0, 3) yields 0, 1 or 2. The generic placeholder therefore comes back one
        // time in three, and the start placeholder otherwise.
        return Random.Range(0, 3) == 0 ? "Platforms/TempPlatforms/platformTemp" : GetTempStartPlatformPath();
    }

    private static string GetTempStartPlatformPath()
    {
        return "Platforms/TempPlatforms/startTemp";
    }

    /// <summary>
    /// Returned by GetCylinderPath() in the art test scene in place of any zCylinder prefab.
    /// </summary>
    private static string GetTempCylinderPath()
    {
        return "Platforms/_22Platform_NiHongDeng/zCylinder/niHong03_zhuZi01temp";
    }

    public static string GetTempLastPlatformPath()
    {
        return "Platforms/TempPlatforms/lastTemp";
    }

    #endregion
}
