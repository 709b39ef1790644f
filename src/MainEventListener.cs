/*
 * Keeps one combined delegate per event name. Handlers are chained on add, unchained on remove,
 * and run in adding order on trigger.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// App-wide events by name, such as "purchase".
/// </summary>
public static class MainEventListener
{
	static Dictionary<string, Action> events = new Dictionary<string, Action>();

	public static void AddEvent(string name, Action handler)
	{
		Action current;
		events.TryGetValue(name, out current);
		// An unknown name yields null, and null plus the handler is the handler alone.
		events[name] = current + handler;
	}

	public static void RemoveEvent(string name, Action handler)
	{
		Action current;
		if (events.TryGetValue(name, out current))
		{
			events[name] = current - handler;
		}
	}

	public static void Trigger(string name)
	{
		Action current;
		if (events.TryGetValue(name, out current) && current != null)
		{
			current();
		}
	}
}
