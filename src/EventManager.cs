using System;
using System.Collections.Generic;



public class EventManager {
    
    static Dictionary<string , List<Action<object>>> listEventListener = new Dictionary<string, List<Action<object>>>();
    
    static Dictionary<string , System.Func<object,object>> eventListener = new Dictionary<string, System.Func<object,object>>();
    static Dictionary<string , object> eventPool = new Dictionary<string, object>();
    

    /// <summary>
    /// A stored event stays in the pool until a later registration replays it; firing the same name
    /// with storeInPool again before that replaces the stored data.
    /// </summary>
    public static void fire(string eventName , object data=null , bool storeInPool = false){
		List<Action<object>> listListener = null;
		// Firing a name with no listeners creates an empty list for it, so that name then counts
		// in GetEventCount.
		if(!listEventListener.ContainsKey(eventName)){
			listListener = new List<Action<object>>();
			listEventListener.Add(eventName , listListener);
		}
		else
		{
			listListener = listEventListener[eventName];
		}

		foreach(var action in listListener){
            action(data);
        }
		
		if(storeInPool){
			eventPool[eventName] = data;
		}
    }

    public static void registerIfNotRegister(string eventType , Action<object> listener){
		List<Action<object>> listListener = null;
		if(!listEventListener.ContainsKey(eventType)){
			listListener = new List<Action<object>>();
			listEventListener.Add(eventType, listListener);
		}
		else
		{
			listListener = listEventListener[eventType];
		}


		// A listener that is already registered is not added again, so one fire calls it once.
		if(listListener.Contains(listener))
			return;

		listListener.Add(listener);


		//if event pool has event, means event has been fire before regist
		//then invoke it according to the pool
		if(eventPool.ContainsKey(eventType))
		{
			// A pooled event goes only to the first listener that registers after it, one frame
			// later; it leaves the pool at once, so a second listener in the same frame gets nothing.
			object pooledData = eventPool[eventType];
			eventPool.Remove(eventType);
			Invoker.invokeLaterFrame(delegate{
				listener(pooledData);
			});
		}
    }

    /// <summary>
    /// Removes the listener.
    /// </summary>
    /// <param name="eventType">Event type.</param>
    /// <param name="actionToRemove">Action to remove.</param>
    public static void removeListener(string eventType, Action<object> actionToRemove)
    {
		// Removing from a name that has never been fired or registered is logged as an error.
		if(!EventManager.listEventListener.ContainsKey(eventType)){
            UnityEngine.Debug.LogError("can not remove event " + eventType);
            return;
		}
		var listEventListener = EventManager.listEventListener[eventType];
		listEventListener.Remove(actionToRemove);
    }

    internal static int GetEventCount()
    {
        return listEventListener.Count ;
    }


	public static T Request<T>(string eventName , object data = null){
		if(!eventListener.ContainsKey(eventName)){
			UnityEngine.Debug.LogError("Request " + eventName + " does not have responder");
			return default(T);
		}
		// A responder whose result does not match T makes this cast throw.
		return (T)eventListener[eventName](data);
	}
	
	public static void RegisterResponse(string eventName , Func<object, object> responsFunc){
		// Each request name has one responder; a second registration is rejected until
		// RemoveResponse is called.
		if(eventListener.ContainsKey(eventName)){
			UnityEngine.Debug.LogError("Request " + eventName + " already have responders");
			return;
		}
		eventListener.Add(eventName , responsFunc);
	}

	public static void RemoveResponse(string eventName){
		eventListener.Remove(eventName);
	}
}
