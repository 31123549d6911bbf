// Stand-in for the Android native plugin's event dispatcher, CEvent and SA_Singleton base: listeners by event name, called at once on dispatch.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// What a DataEventHandlerFunction receives: the dispatched data and the dispatcher that sent it.
/// </summary>
public class CEvent {
	public const string COMPLETE = "complete";

	public readonly object data;
	public readonly EventDispatcher dispatcher;

	public CEvent(EventDispatcher dispatcher, object data) {
		this.dispatcher = dispatcher;
		this.data = data;
	}
}

/// <summary>
/// Keeps listeners per event name. A dispatch calls the listeners registered for that name when it
/// starts, in the order they were added, skipping any removed by an earlier one meanwhile.
/// </summary>
public class EventDispatcher : MonoBehaviour {
	private readonly Dictionary<string, List<Delegate>> _listeners = new Dictionary<string, List<Delegate>>();

	public void addEventListener(string eventName, EventHandlerFunction handler) {
		Add(eventName, handler);
	}

	public void addEventListener(string eventName, DataEventHandlerFunction handler) {
		Add(eventName, handler);
	}

	public void removeEventListener(string eventName, DataEventHandlerFunction handler) {
		List<Delegate> list;
		if (_listeners.TryGetValue(eventName, out list)) {
			list.Remove(handler);
		}
	}

	protected void dispatch(string eventName) {
		dispatch(eventName, null);
	}

	protected void dispatch(string eventName, object data) {
		List<Delegate> list;
		if (!_listeners.TryGetValue(eventName, out list)) {
			return;
		}
		CEvent e = new CEvent(this, data);
		foreach (Delegate handler in list.ToArray()) {
			if (!list.Contains(handler)) {
				continue;
			}
			EventHandlerFunction plain = handler as EventHandlerFunction;
			if (plain != null) {
				plain();
			} else {
				((DataEventHandlerFunction)handler)(e);
			}
		}
	}

	private void Add(string eventName, Delegate handler) {
		if (handler == null) {
			return;
		}
		List<Delegate> list;
		if (!_listeners.TryGetValue(eventName, out list)) {
			list = new List<Delegate>();
			_listeners[eventName] = list;
		}
		list.Add(handler);
	}
}

/// <summary>
/// The service object of type T, made on first use on its own GameObject that is kept across level
/// loads. If that object has been destroyed, the next use makes a new one.
/// </summary>
public abstract class SA_Singleton<T> : EventDispatcher where T : EventDispatcher {
	private static T _instance;

	public static T instance {
		get {
			if (_instance == null) {
				GameObject go = new GameObject(typeof(T).Name);
				UnityEngine.Object.DontDestroyOnLoad(go);
				_instance = go.AddComponent<T>();
			}
			return _instance;
		}
	}
}
