/*
 * The one table that every CameraPathEvent<T> shares, from event keys to their combined handlers.
 * Its hooks keep the handlers under a key of one delegate type, and drop a key whose last
 * handler has gone.
 */
using System;
using System.Collections.Generic;

static internal class MessengerInternal
{
	static public readonly Dictionary<string, Delegate> eventTable = new Dictionary<string, Delegate>();

	static public void OnListenerAdding(string eventType, Delegate handler)
	{
		Delegate stored;
		if (!eventTable.TryGetValue(eventType, out stored))
		{
			eventTable.Add(eventType, null);
		}
		RefuseOtherType(eventType, stored, handler);
	}

	static public void OnListenerRemoving(string eventType, Delegate handler)
	{
		Delegate stored;
		if (!eventTable.TryGetValue(eventType, out stored))
		{
			throw new ArgumentException("Nothing listens to the event " + eventType + ".");
		}
		RefuseOtherType(eventType, stored, handler);
	}

	static public void OnListenerRemoved(string eventType)
	{
		if (eventTable[eventType] == null)
		{
			eventTable.Remove(eventType);
		}
	}

	static public Exception CreateBroadcastSignatureException(string eventType)
	{
		return new InvalidCastException("The event " + eventType + " was sent with another argument type than its handlers take.");
	}

	static void RefuseOtherType(string eventType, Delegate stored, Delegate handler)
	{
		if (stored != null && stored.GetType() != handler.GetType())
		{
			throw new ArgumentException("The event " + eventType + " takes " + stored.GetType().Name + ", not " + handler.GetType().Name + ".");
		}
	}
}
