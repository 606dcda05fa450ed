// The start: SplashMenu asks for its permissions and loads the Menu scene, where the first menu comes up
// (the login menu, with no account stored on the device).
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class StartTests : IDisposable
{
	readonly string prefs = Path.Combine(Path.GetTempPath(), "start-tests-" + Guid.NewGuid().ToString("N"));
	readonly List<string> log = new List<string>();

	public StartTests()
	{
		Host.Reset();
		Directory.CreateDirectory(prefs);
		Environment.SetEnvironmentVariable("PREFS_DIR", prefs);
		PlayerPrefs.DeleteAll();
		Application.logMessageReceived += OnLog;
	}

	public void Dispose()
	{
		Application.logMessageReceived -= OnLog;
		Host.Reset();
		try { Directory.Delete(prefs, true); } catch (IOException) { }
	}

	void OnLog(string text, string stack, LogType type)
	{
		log.Add(text);
	}

	[Fact]
	public void TheSplashLoadsTheMenuSceneWithTheLoginMenu()
	{
		Boot.Start();
		Assert.True(Host.RunUntil(() => UnityEngine.Object.FindObjectOfType(typeof(LoginMenu)) != null, 20f));

		Assert.Equal("Menu", SceneManager.GetActiveScene().name);
		// the phone stand-in keeps a granted permission for the process: either line tells that it was asked
		Assert.Contains(log, line => line.StartsWith("Requesting a new permission request since it's not granted yet : READ_PHONE_STATE")
			|| line == "READ_PHONE_STATE permission already granted!");
		Assert.Contains("load done", log);
		Assert.Contains("Menu coming up: LoginMenu (LoginMenu)", log);
	}
}
