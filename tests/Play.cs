// Runs the example as a new user would, in its own process with its own PlayerPrefs file, so no
// static state (singletons, Messenger listeners, pools, PlayerPrefs) leaks between tests; and the one
// reset that the in-process tests start from.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using UnityEngine;

static class Play
{
	public static string NewPrefs()
	{
		return Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid().ToString("N") + ".txt");
	}

	// A prefs file for a returning user: lines "i<TAB>PlayerPrefs_Key<TAB>value" as PlayerPrefs keeps them.
	public static string Prefs(params string[] lines)
	{
		string file = NewPrefs();
		File.WriteAllLines(file, lines);
		return file;
	}

	public static string RunWith(string prefs, params string[] commands)
	{
		return Program("Example.dll", prefs, commands);
	}

	// The commands go in through a file, as typed lines on standard input.
	public static string Program(string dll, string prefs, params string[] commands)
	{
		string input = Path.GetTempFileName();
		File.WriteAllText(input, string.Join("\n", commands) + "\n");
		ProcessStartInfo start = new ProcessStartInfo("/bin/sh", "-c \"dotnet " + dll + " < '" + input + "' 2>&1\"")
		{
			RedirectStandardOutput = true,
			WorkingDirectory = AppContext.BaseDirectory,
		};
		start.Environment["UNITY_PLAYERPREFS"] = prefs;
		using (Process process = Process.Start(start))
		{
			string output = process.StandardOutput.ReadToEnd();
			process.WaitForExit();
			File.Delete(input);
			return output;
		}
	}

	public static string Run(params string[] commands)
	{
		return RunWith(NewPrefs(), commands);
	}

	// In-process tests: the given PlayerPrefs file, no objects, time, input or cached assets
	// (Host.Reset), no Messenger listeners, no pools and no tower platforms left from an earlier test.
	public static void Reset(string prefs)
	{
		Environment.SetEnvironmentVariable("UNITY_PLAYERPREFS", prefs);
		Host.Reset();
		BindingFlags statics = BindingFlags.NonPublic | BindingFlags.Static;
		((IDictionary)typeof(Messenger).GetField("eventTable", statics).GetValue(null)).Clear();
		PoolManager.Pools.Clear();
		((IList)typeof(PlatformManager).GetField("currPlatforms", statics).GetValue(null)).Clear();
		typeof(PlatformManager).GetField("platformsQueue", statics).SetValue(null, new Queue<Transform>());
		typeof(PlatformManager).GetField("currPlatformIndex", statics).SetValue(null, 0);
		typeof(GameController).GetProperty("CurrGameType").SetValue(null, GameType.Normal);
	}
}
