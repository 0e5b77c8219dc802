// Runs the example as a new user would, in its own process with its own PlayerPrefs file, so no
// static state (singletons, Messenger listeners, pools, PlayerPrefs) leaks between tests.
using System;
using System.Diagnostics;
using System.IO;

static class Play
{
	public static string NewPrefs()
	{
		return Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid().ToString("N") + ".txt");
	}

	// The commands go in through a file, as typed lines on standard input.
	public static string RunWith(string prefs, params string[] commands)
	{
		string input = Path.GetTempFileName();
		File.WriteAllText(input, string.Join("\n", commands) + "\n");
		ProcessStartInfo start = new ProcessStartInfo("/bin/sh", "-c \"dotnet Example.dll < '" + input + "' 2>&1\"")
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
}
