/*
 * The shared event table behind CameraPathEvent<T>, and the hooks that keep each event key to one
 * handler signature.
 */
using System;
using System.Collections.Generic;

static internal class MessengerInternal
{
	static public readonly Dictionary<string, Delegate> eventTable = new Dictionary<string, Delegate>();

	static public void OnListenerAdding(string eventType, Delegate listenerBeingAdded)
	{
		if (!eventTable.ContainsKey(eventType))
		{
			eventTable.Add(eventType, null);
		}
		Delegate d = eventTable[eventType];
		if (d != null && d.GetType() != listenerBeingAdded.GetType())
		{
			throw new ListenerException(string.Format("Attempting to add listener with inconsistent signature for event type {0}. Current listeners have type {1} and listener being added has type {2}", eventType, d.GetType().Name, listenerBeingAdded.GetType().Name));
		}
	}

	static public void OnListenerRemoving(string eventType, Delegate listenerBeingRemoved)
	{
		Delegate d;
		if (!eventTable.TryGetValue(eventType, out d))
		{
			throw new ListenerException(string.Format("Attempting to remove listener for type {0} but the event table doesn't know about this event type.", eventType));
		}
		if (d == null)
		{
			throw new ListenerException(string.Format("Attempting to remove listener for type {0} but current listener is null.", eventType));
		}
		if (d.GetType() != listenerBeingRemoved.GetType())
		{
			throw new ListenerException(string.Format("Attempting to remove listener with inconsistent signature for event type {0}. Current listeners have type {1} and listener being removed has type {2}", eventType, d.GetType().Name, listenerBeingRemoved.GetType().Name));
		}
	}

	static public void OnListenerRemoved(string eventType)
	{
		if (eventTable[eventType] == null)
		{
			eventTable.Remove(eventType);
		}
	}

	static public BroadcastException CreateBroadcastSignatureException(string eventType)
	{
		return new BroadcastException(string.Format("Broadcasting message {0} but listeners have a different signature than the broadcaster.", eventType));
	}

	public class BroadcastException : Exception
	{
		public BroadcastException(string msg) : base(msg) { }
	}

	public class ListenerException : Exception
	{
		public ListenerException(string msg) : base(msg) { }
	}
}
