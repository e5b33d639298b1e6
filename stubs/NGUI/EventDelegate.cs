// Stands in for NGUI's EventDelegate: a callback or a named method of a MonoBehaviour with its parameters.
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

[System.Serializable]
public class EventDelegate
{
	public delegate void Callback();

	[System.Serializable]
	public class Parameter
	{
		public Object obj;
		// A field of obj whose value is passed instead (how NGUI's inspector passes numbers).
		public string field;
		public object value => string.IsNullOrEmpty(this.field) ? obj : obj.GetType().GetField(this.field).GetValue(obj);
		public Parameter() {}
		public Parameter(Object obj) { this.obj = obj; }
	}

	public MonoBehaviour target;
	public string methodName;
	public Parameter[] parameters;
	Callback mCallback;

	public EventDelegate(Callback call) { mCallback = call; }

	public EventDelegate(MonoBehaviour target, string methodName)
	{
		this.target = target;
		this.methodName = methodName;
		MethodInfo mi = FindMethod();
		int n = (mi != null) ? mi.GetParameters().Length : 0;
		parameters = new Parameter[n];
		for (int i = 0; i < n; ++i) parameters[i] = new Parameter();
	}

	MethodInfo FindMethod()
	{
		const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
		for (System.Type t = (target != null) ? target.GetType() : null; t != null; t = t.BaseType)
		{
			MethodInfo mi = t.GetMethod(methodName, flags | BindingFlags.DeclaredOnly);
			if (mi != null) return mi;
		}
		return null;
	}

	public void Execute()
	{
		if (mCallback != null) { mCallback(); return; }
		if (target == null) return;
		MethodInfo mi = FindMethod();
		if (mi == null) { Debug.LogError("EventDelegate: no method " + methodName + " on " + target.GetType().Name); return; }
		int n = mi.GetParameters().Length;
		object[] args = new object[n];
		for (int i = 0; i < n && parameters != null && i < parameters.Length; ++i)
			if (parameters[i] != null && parameters[i].obj != null) args[i] = parameters[i].value;
		try { mi.Invoke(target, args); }
		catch (TargetInvocationException e) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
	}

	public static void Set(List<EventDelegate> list, Callback callback)
	{
		if (list == null) return;
		list.Clear();
		list.Add(new EventDelegate(callback));
	}

	// By index, so a delegate may replace the list's contents while it runs.
	public static void Execute(List<EventDelegate> list)
	{
		if (list == null) return;
		// Nothing is removed from the list here; NGUI's EventDelegate also has a one-shot flag and
		// drops such delegates after they run.
		for (int i = 0; i < list.Count; ++i)
			if (list[i] != null) list[i].Execute();
	}
}
