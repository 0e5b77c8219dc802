/*
 * Gives static access to the game's data tables: story stages, a second story table, endless
 * stages, ball skins and music. Each getter reads its table through DataReader, keyed on the "id"
 * column, the first time it finds the cached dictionary null or empty, and it reuses the cache
 * after that, so no load order is needed. The row classes below hold the parsed columns and add
 * small helpers that sum group counts, parse skin conditions and turn a digit string into notes.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// 配置表管理(需要从Resources读取加载)
/// </summary>
public class DataManager
{
    ///<summary> 是否已经初始化 </summary> 
    public static bool initFlag = false;

    private static Dictionary<int, StageStory> mStageStoryDataDict = new Dictionary<int, StageStory>();

    private static Dictionary<int, StageStory> mStageStoryNewDataDict = new Dictionary<int, StageStory>();

    private static Dictionary<int, StageEndless> mStageEndlessDataDict = new Dictionary<int, StageEndless>();

    private static Dictionary<int, BallSkin> mBallSkinDataDict = new Dictionary<int, BallSkin>();

    private static Dictionary<int, Music> mMusicDataDict = new Dictionary<int, Music>();

    /// <summary>
    /// 装载逻辑数据表数据
    /// </summary>
    public static void LoadData()
    {
        // Only sets the flag. No table is read here; each getter loads its own table on demand.
        if (initFlag) return;   //只做一次初始化

        initFlag = true;
    }

    public static StageStory GetStageStoryByID(int id)
    {
        // A table that loads with no rows stays empty, so this check reads it again on every call.
        if (mStageStoryDataDict == null || mStageStoryDataDict.Count == 0) mStageStoryDataDict = DataReader.LoadTable<int, StageStory>("StageStory", "id");
        return DataReader.GetTableRow<int, StageStory>(mStageStoryDataDict, id);
    }
    public static int GetStageStoryCount()
    {
        if (mStageStoryDataDict == null || mStageStoryDataDict.Count == 0) mStageStoryDataDict = DataReader.LoadTable<int, StageStory>("StageStory", "id");
        return mStageStoryDataDict.Count;
    }

    public static StageStory GetStageStoryNewByID(int id)
    {
        // Rows come from the "StageStory_fbg" resource. They share the StageStory row type but are
        // cached separately from the main story table.
        if (mStageStoryNewDataDict == null || mStageStoryNewDataDict.Count == 0) mStageStoryNewDataDict = DataReader.LoadTable<int, StageStory>("StageStory_fbg", "id");
        return DataReader.GetTableRow<int, StageStory>(mStageStoryNewDataDict, id);
    }
    public static int GetStageStoryNewCount()
    {
        if (mStageStoryNewDataDict == null || mStageStoryNewDataDict.Count == 0) mStageStoryNewDataDict = DataReader.LoadTable<int, StageStory>("StageStory_fbg", "id");
        return mStageStoryNewDataDict.Count;
    }

    public static StageEndless GetStageEndlessByID(int id)
    {
        if (mStageEndlessDataDict == null || mStageEndlessDataDict.Count == 0) mStageEndlessDataDict = DataReader.LoadTable<int, StageEndless>("StageEndless", "id");
        return DataReader.GetTableRow<int, StageEndless>(mStageEndlessDataDict, id);
    }
    public static int GetStageEndlessCount()
    {
        if (mStageEndlessDataDict == null || mStageEndlessDataDict.Count == 0) mStageEndlessDataDict = DataReader.LoadTable<int, StageEndless>("StageEndless", "id");
        return mStageEndlessDataDict.Count;
    }

    public static BallSkin GetBallSkinByID(int id)
    {
        if (mBallSkinDataDict == null || mBallSkinDataDict.Count == 0) mBallSkinDataDict = DataReader.LoadTable<int, BallSkin>("Skin", "id");
        return DataReader.GetTableRow<int, BallSkin>(mBallSkinDataDict, id);
    }

    /// <summary>
    /// Returns the cached dictionary itself, so any change a caller makes to it affects every later
    /// lookup.
    /// </summary>
    public static Dictionary<int,BallSkin> GetBallSkinDataDict()
    {
        if (mBallSkinDataDict == null || mBallSkinDataDict.Count == 0) mBallSkinDataDict = DataReader.LoadTable<int, BallSkin>("Skin", "id");
        return mBallSkinDataDict;
    }

    public static int[] GetMusicNotesByID(int id)
    {
        if (mMusicDataDict == null || mMusicDataDict.Count == 0) mMusicDataDict = DataReader.LoadTable<int, Music>("music", "id");
        // Indexes directly, so an id that is absent from the music table throws
        // KeyNotFoundException.
        return mMusicDataDict[id].GetMusic();
    }

    public static string GetMusicNameByID(int id)
    {
        if (mMusicDataDict == null || mMusicDataDict.Count == 0) mMusicDataDict = DataReader.LoadTable<int, Music>("music", "id");
        return mMusicDataDict[id].name;
    }
}

/// <summary>
/// One story level row, with groups of columns prefixed start, easy, middle, hard and veryHard;
/// each group has counts, a height and an angle range.
/// </summary>
public class StageStory
{
    public int id;
    public string name;
    public int startCount;
    public int startCount_special;
    public float startHeight;
    public float startAngleMin;
    public float startAngleMax;
    public int easyCount;
    public int easyCount_special;
    public float easyHeight;
    public float easyAngleMin;
    public float easyAngleMax;
    public int middleCount;
    public int middleCount_special;
    public int middleCount_begin;
    public float middleHeight;
    public float middleAngleMin;
    public float middleAngleMax;
    public int hardCount;
    public int hardCount_special;
    public int hardCount_easy;
    public float hardHeight;
    public float hardAngleMin;
    public float hardAngleMax;
    public int veryHardCount;
    public int veryHardCount_special;
    public int veryHardCount_easy;
    public float veryHardHeight;
    public float veryHardAngleMin;
    public float veryHardAngleMax;
    public int count;
    public string chat01;
    public string chat02;
    public string chat03;

    public int GetStartCount()
    {
        return startCount + startCount_special;
    }
    public int GetEasyCount()
    {
        return easyCount + easyCount_special;
    }
    public int GetMiddleCount()
    {
        // Example: middleCount 10, middleCount_special 2 and middleCount_begin 3 give 15.
        return middleCount + middleCount_special + middleCount_begin;
    }
    public int GetHardCount()
    {
        return hardCount + hardCount_special + hardCount_easy;
    }
    public int GetVeryHardCount()
    {
        return veryHardCount + veryHardCount_special + veryHardCount_easy;
    }
}

/// <summary>
/// Uses the same groups as StageStory but without the special, begin and easy extras, so its counts
/// are the plain columns.
/// </summary>
public class StageEndless
{
    public int id;
    public int startCount;
    public float startHeight;
    public float startAngleMin;
    public float startAngleMax;
    public int easyCount;
    public float easyHeight;
    public float easyAngleMin;
    public float easyAngleMax;
    public int middleCount;
    public float middleHeight;
    public float middleAngleMin;
    public float middleAngleMax;
    public int hardCount;
    public float hardHeight;
    public float hardAngleMin;
    public float hardAngleMax;
    public int veryHardCount;
    public float veryHardHeight;
    public float veryHardAngleMin;
    public float veryHardAngleMax;
    public int count;
}

public class BallSkin
{
    public enum Enum_Condition
    {
        PassLevel = 1, //1:通关达到，2：最高分达到，3：登录，4：竞技最高分达到，5：日活跃达到
        BestScore_Story = 2,
        LoginDay = 3,
        BestScore_Endless = 4,
        z = 5,
    }

    /// <summary>CVS文件格式必须小写</summary>
    public int id;
    public string condition; //多个之用|隔开
    public int value;
    public string desc;
    public string icon;
    public string prefab;

    /// <summary>
    /// Splits condition on '|' and casts each part to Enum_Condition, so "1|3" gives PassLevel then
    /// LoginDay. The cast does not check the range, and an empty condition yields one empty part
    /// that makes int.Parse throw.
    /// </summary>
    public List<Enum_Condition> GetConditions()
    {
        string[] strs = condition.Split('|');
        List<Enum_Condition> items = new List<Enum_Condition>();
        for (int i = 0; i < strs.Length; i++)
        {
            items.Add((Enum_Condition)int.Parse(strs[i]));
        }
        return items;
    }
}

public class Music
{
    /// <summary>CVS文件格式必须小写</summary>
    public int id;
    public string name;
    /// <summary>
    /// Holds a string of digits that GetMusic reads one character at a time, not a single number.
    /// </summary>
    public string startCount;

    /// <summary>
    /// 获取背景音乐的节点
    /// </summary>
    public int[] GetMusic()
    {
        // Each character of startCount becomes one note, so "3102" gives 3, 1, 0, 2. An empty
        // string gives an empty array, and any non-digit character makes int.Parse throw.
        int[] res = new int[startCount.Length];
        for (int i = 0; i < startCount.Length; i++)
        {
            res[i] = int.Parse(startCount[i].ToString());
        }
        return res;
    }
}
