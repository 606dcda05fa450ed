// What the tests share: a free port for a server stand-in, an object of the scene, whether a box or menu is up, and
// what the program logs during a run.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using UnityEngine;

public static class TestUi
{
	public static int FreePort()
	{
		TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		return port;
	}

	public static T Find<T>() where T : UnityEngine.Object
	{
		return UnityEngine.Object.FindObjectOfType(typeof(T)) as T;
	}

	public static bool Shown(Component c)
	{
		System.Type t = c is HUDBox ? typeof(HUDBox) : typeof(Menu);
		return c != null && (bool)t.GetField("bActive", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(c);
	}

	// the lines the program logs while run runs
	public static List<string> LogOf(Action run)
	{
		List<string> log = new List<string>();
		Application.LogCallback onLog = (text, stack, type) => log.Add(text);
		Application.logMessageReceived += onLog;
		try
		{
			run();
		}
		finally
		{
			Application.logMessageReceived -= onLog;
		}
		return log;
	}
}
