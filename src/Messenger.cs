using System;
using System.Collections.Generic;

/// <summary>
/// Named events with one argument of type T: listeners are added and removed by event name, and Invoke
/// calls every listener of that name (of the same T) in the order they were added.
/// </summary>
public static class Messenger<T>
{
	static Dictionary<string, List<Action<T>>> eventTable = new Dictionary<string, List<Action<T>>>();

	public static void AddListener(string eventType, Action<T> handler)
	{
		List<Action<T>> handlers;
		if (!eventTable.TryGetValue(eventType, out handlers))
		{
			handlers = new List<Action<T>>();
			eventTable[eventType] = handlers;
		}
		handlers.Add(handler);
	}

	public static void RemoveListener(string eventType, Action<T> handler)
	{
		List<Action<T>> handlers;
		if (eventTable.TryGetValue(eventType, out handlers))
		{
			handlers.Remove(handler);
		}
	}

	public static void Invoke(string eventType, T arg)
	{
		List<Action<T>> handlers;
		if (!eventTable.TryGetValue(eventType, out handlers))
			return;
		// a listener may add or remove listeners while being called
		foreach (Action<T> handler in handlers.ToArray())
		{
			handler(arg);
		}
	}
}
