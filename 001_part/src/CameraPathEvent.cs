/*
 * Typed one-argument event channel: Callback<T> handlers are combined under string keys in
 * MessengerInternal's table, and Broadcast calls them with one argument. Changes pass through
 * MessengerInternal hooks first.
 */
#pragma warning disable 0105

using UnityEngine;
using System;
using System.Collections.Generic;
static public class CameraPathEvent<T>
{
	static Dictionary<string, Delegate> eventTable = MessengerInternal.eventTable;
	
	
	//Used for target events
	
	public static void AddListener ( string eventType, Callback<T> handler )
	{
		MessengerInternal.OnListenerAdding(eventType, handler);		
		// Delegate addition appends, so the same handler added twice runs twice per broadcast.
		eventTable[eventType] = (Callback<T>)eventTable[eventType] + handler;		
	}
	
	public static void RemoveListener ( string eventType, Callback<T> handler )
	{
		MessengerInternal.OnListenerRemoving(eventType, handler);		
		eventTable[eventType] = (Callback<T>)eventTable[eventType] - handler;		
		MessengerInternal.OnListenerRemoved(eventType);		
		
	}
	
	
	//Used for target broadcasts
	public static void Broadcast ( string eventType , T arg1)
	{		
        Delegate d;
        
        // Unknown keys are ignored silently; a stored value that isn't a Callback<T> throws.
        if (eventTable.TryGetValue(eventType, out d))
        {
            Callback<T> callback = d as Callback<T>;
            
            if (callback != null)			
			{
				callback(arg1);				
			}			
			else			
			{
				throw MessengerInternal.CreateBroadcastSignatureException(eventType);				
			}			
			
		}
		
	}
	
	
}
