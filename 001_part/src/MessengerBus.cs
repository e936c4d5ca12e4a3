using UnityEngine;
using System.Collections.Generic;
using System.Reflection;

/// <summary>
/// The message bus behind Messenger.cs. Send only queues: the Message base constructor sends
/// before the subclass has set its fields, so delivery waits for LateUpdate. Each message then
/// calls its functionName on every listener of its channel, inactive ones too; listeners without
/// that method are passed over. The bus lives in its level: a load destroys it with its
/// listeners, and the next Messenger.use makes a new one.
/// </summary>
public class Messenger : MonoBehaviour
{
	public static Messenger instance;

	private Dictionary<string, List<Component>> m_listeners = new Dictionary<string, List<Component>>();
	private Queue<Message> m_queue = new Queue<Message>();

	public static Messenger use
	{
		get
		{
			if (instance == null)
				instance = new GameObject("Messenger").AddComponent<Messenger>();
			return instance;
		}
	}

	public void Listen(string channel, Component listener)
	{
		List<Component> list;
		if (!m_listeners.TryGetValue(channel, out list))
			m_listeners[channel] = list = new List<Component>();
		if (!list.Contains(listener))
			list.Add(listener);
	}

	public void Send(Message m)
	{
		m_queue.Enqueue(m);
	}

	void LateUpdate()
	{
		// Messages sent by a receiver join the queue and go out in this same loop.
		while (m_queue.Count > 0)
		{
			Message m = m_queue.Dequeue();
			List<Component> list;
			if (!m_listeners.TryGetValue(m.listenerType, out list))
				continue;
			foreach (Component c in list.ToArray())
			{
				if (c == null)
					continue;
				MethodInfo method = FindReceiver(c.GetType(), m);
				if (method == null)
					continue;
				try { method.Invoke(c, new object[] { m }); }
				catch (TargetInvocationException e) { Debug.Log(e.InnerException); }
			}
		}
	}

	private static MethodInfo FindReceiver(System.Type t, Message m)
	{
		for (; t != null; t = t.BaseType)
			foreach (MethodInfo mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				if (mi.Name == m.functionName && mi.GetParameters().Length == 1 && mi.GetParameters()[0].ParameterType.IsInstanceOfType(m))
					return mi;
		return null;
	}
}
