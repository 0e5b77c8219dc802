/*
 * Parses bundled text tables into dictionaries of row objects keyed by id, one dictionary per
 * table. Each dictionary is built the first time its property is read, and later reads return the
 * same shared static instance. A Read method loads the text through LoadTable and splits every
 * line into cells. GetData then fills a new row object by reflection, and GetValue converts each
 * cell to its field's type.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Globalization;
using System.Reflection;

// 读取配置表
public class ReadConfigTable : MonoBehaviour {
	// 配置表字典
	static Dictionary <int, Stage> stageDict;
	/// <summary>
	/// Commas split cells and double quotes are dropped as separators; because RemoveEmptyEntries
	/// is used, a row written as 1,,2 yields only two cells and every later value shifts one field
	/// left.
	/// </summary>
	static char[] strSep = new char[]{',', '"'};
	static char[] strSepIntro = new char[]{'"'};
	static string[] strSepIntrod = new string[]{string.Empty, ", ", string.Empty};

	// 获取配置表
	#region getter
	// 关卡配置表
	public static Dictionary <int, Stage> StageDict
	{
		get
		{
			if(stageDict == null)
			{
				ReadStage();
			}

			return stageDict;
		}
	}

	// 剧情关卡配置表
	static Dictionary <int, StageStory> stageStoryDict;
	public static Dictionary <int, StageStory> StageStoryDict 
	{
		get
		{
			if(stageStoryDict == null)
			{
				ReadStageStory();
			}

			return stageStoryDict;
		}
	}

	// Endless关卡配置表
	static Dictionary <int, StageEndless> stageEndlessDict;
	public static Dictionary <int, StageEndless> StageEndlessDict 
	{
		get
		{
			if(stageEndlessDict == null)
			{
				ReadStageEndless();
			}

			return stageEndlessDict;
		}
	}
	#endregion

	#region read_table
	static void ReadStage()
	{
		stageDict = new Dictionary <int, Stage>();
		string[] strs = LoadTable("Data/Stage");
		for(int i = 0; i < strs.Length; ++i)
		{
			string[] stringItem = strs[i].Split(strSep, StringSplitOptions.RemoveEmptyEntries);
			Stage itemData = GetData(typeof(Stage), stringItem) as Stage;
			
			// Add throws if two rows share an id, so ids in a table must be unique.
			stageDict.Add(itemData.id, itemData);
		}
	}

	static void ReadStageStory()
	{
		stageStoryDict = new Dictionary <int, StageStory>();
		string[] strs = LoadTable("Data/StageStory");
		for(int i = 0; i < strs.Length; ++i)
		{
			string[] stringItem = strs[i].Split(strSep, StringSplitOptions.RemoveEmptyEntries);
			StageStory itemData = GetData(typeof(StageStory), stringItem) as StageStory;
			
			stageStoryDict.Add(itemData.id, itemData);
		}
	}

	static void ReadStageEndless()
	{
		stageEndlessDict = new Dictionary <int, StageEndless>();
		string[] strs = LoadTable("Data/StageEndless");
		for(int i = 0; i < strs.Length; ++i)
		{
			string[] stringItem = strs[i].Split(strSep, StringSplitOptions.RemoveEmptyEntries);
			StageEndless itemData = GetData(typeof(StageEndless), stringItem) as StageEndless;
			
			stageEndlessDict.Add(itemData.id, itemData);
		}
	}
	
	private static string[] LoadTable(string path)
	{
		TextAsset textFile = Resources.Load(path, typeof(TextAsset)) as TextAsset;
		// Splitting on both CR and LF with RemoveEmptyEntries drops the empty piece between CR and
		// LF and any blank line, so either line ending gives the same rows.
		string[] strs = textFile.text.Split(new char[]{'\r', '\n'}, StringSplitOptions.RemoveEmptyEntries);
		Resources.UnloadAsset(textFile);
		
		return strs;
	}
	
	private static object GetData(Type type, string[] strItems)
	{
		FieldInfo[] fieldInfos = type.GetFields();
		object data = Activator.CreateInstance(type);
		
		// The i-th cell goes into the i-th field GetFields returns, so columns must follow that
		// order; extra cells are ignored and missing ones leave the field at its default.
		for(int i = 0; i < fieldInfos.Length && i < strItems.Length; ++i)
		{
			fieldInfos[i].SetValue(data, GetValue(strItems[i], fieldInfos[i].FieldType));
		}
		
		return data;
	}
	
	private static object GetValue(string value, Type type)
	{
		if(type == typeof(int))
		{
			return int.Parse(value);
		} else if (type == typeof(float))
		{
			return float.Parse(value, CultureInfo.InvariantCulture);
		} else if(type == typeof(double))
		{
			return double.Parse(value, CultureInfo.InvariantCulture);
		} else if (type == typeof(string))
		{
			return value;
		}
		
		return null;
	}
	#endregion
}
