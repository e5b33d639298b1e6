// Stands in for Unity's GameObject and Component: the object tree, components, activation, lookups and messages.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal List<Component> components = new List<Component>();
		internal bool keep, asset, active = true;
		/// <summary>
		/// Any string is accepted as a tag in this stub, whereas Unity throws when a tag is set
		/// that is not defined in the project.
		/// </summary>
		public string tag { get; set; } = "Untagged";
		public int layer;
		public Transform transform { get; }
		public GameObject gameObject => this;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, null, false) { }
		internal GameObject(string name, Transform parent, bool asset)
		{
			this.name = name;
			transform = new Transform { go = this };
			components.Add(transform);
			if (parent is null) { this.asset = asset; if (!asset) Engine.roots.Add(this); }
			else { this.asset = parent.gameObject.asset; transform.parentT = parent; parent.children.Add(transform); }
		}

		public bool activeSelf => active;
		public bool activeInHierarchy => active && (transform.parentT is null || transform.parentT.gameObject.activeInHierarchy);
		public void SetActive(bool value)
		{
			if (active == value) return;
			bool was = activeInHierarchy;
			active = value;
			if (was != activeInHierarchy) Engine.ActivationChanged(this);
		}

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
		public Component AddComponent(Type t)
		{
			if (t == typeof(Transform)) return transform;
			Component c = AddComponentRaw(t);
			Engine.Refresh(c);
			return c;
		}
		internal Component AddComponentRaw(Type t)
		{
			foreach (RequireComponent r in t.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (Type need in new[] { r.m_Type0, r.m_Type1, r.m_Type2 })
					if (need != null && GetComponent(need) is null) AddComponent(need);
			var c = (Component)Activator.CreateInstance(t, true);
			c.go = this;
			components.Add(c);
			Engine.Register(c);
			return c;
		}

		public T GetComponent<T>() { foreach (Component c in components) if (c is T t) return t; return default; }
		public Component GetComponent(Type type) { foreach (Component c in components) if (type.IsInstanceOfType(c)) return c; return null; }
		public T[] GetComponents<T>() { var l = new List<T>(); foreach (Component c in components) if (c is T t) l.Add(t); return l.ToArray(); }
		public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);
		public T GetComponentInChildren<T>(bool includeInactive) { var a = GetComponentsInChildren<T>(includeInactive); return a.Length > 0 ? a[0] : default; }
		public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			var l = new List<T>();
			foreach (GameObject g in Engine.Tree(this, includeInactive)) foreach (Component c in g.components) if (c is T t) l.Add(t);
			return l.ToArray();
		}

		public void SendMessage(string methodName) => SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
		public void SendMessage(string methodName, object value) => SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			if (!Engine.Send(this, methodName, value) && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		public static GameObject Find(string name)
		{
			if (name.Contains("/"))
			{
				bool rooted = name.StartsWith("/");
				string[] parts = name.TrimStart('/').Split('/');
				foreach (GameObject g in Engine.ActiveObjects())
				{
					if (g.name != parts[0] || (rooted && !(g.transform.parentT is null))) continue;
					Transform t = g.transform;
					for (int i = 1; i < parts.Length && !(t is null); i++) t = t.children.Find(c => c.name == parts[i] && c.gameObject.activeInHierarchy);
					if (!(t is null)) return t.gameObject;
				}
				return null;
			}
			foreach (GameObject g in Engine.ActiveObjects()) if (g.name == name) return g;
			return null;
		}
		/// <summary>
		/// An unknown tag just yields null here, whereas Unity throws for a tag that is not
		/// defined.
		/// </summary>
		public static GameObject FindGameObjectWithTag(string tag) { foreach (GameObject g in Engine.ActiveObjects()) if (g.tag == tag) return g; return null; }
	}

	public class Component : Object
	{
		[NonSerialized] internal GameObject go;
		public GameObject gameObject => go;
		public Transform transform => go.transform;
		/// <summary>
		/// Read-only in this stub, whereas Unity's Component.tag can also be set, which sets the
		/// tag of the GameObject.
		/// </summary>
		public string tag { get => go.tag; }
		public override string name { get => go?.name; set => go.name = value; }

		public T GetComponent<T>() => go.GetComponent<T>();
		public T[] GetComponents<T>() => go.GetComponents<T>();
		public T GetComponentInChildren<T>() => go.GetComponentInChildren<T>(false);
		public T[] GetComponentsInChildren<T>() => go.GetComponentsInChildren<T>(false);
		public T[] GetComponentsInChildren<T>(bool includeInactive) => go.GetComponentsInChildren<T>(includeInactive);

		public void SendMessage(string methodName) => go.SendMessage(methodName);
		public void SendMessage(string methodName, object value) => go.SendMessage(methodName, value);
	}

	public class Behaviour : Component
	{
		bool m_Enabled = true;
		public bool enabled { get => m_Enabled; set { if (m_Enabled == value) return; m_Enabled = value; Engine.Refresh(this); } }
	}
}
