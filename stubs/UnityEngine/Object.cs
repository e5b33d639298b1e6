// Stands in for UnityEngine.Object: names, Instantiate (tree copy with remapped references), Destroy, Find.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		[NonSerialized] internal bool destroyed;
		[NonSerialized] string objName;
		public HideFlags hideFlags;

		public virtual string name { get => objName; set => objName = value; }
		/// <summary>
		/// Two live objects can share an ID here, since RuntimeHelpers.GetHashCode need not be
		/// unique, whereas Unity gives each object its own.
		/// </summary>
		public int GetInstanceID() => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
		public override string ToString() => (name ?? "") + " (" + GetType().FullName + ")";

		public static bool operator ==(Object a, Object b)
		{
			bool an = a is null, bn = b is null;
			if (an && bn) return true;
			if (bn) return a.destroyed;
			if (an) return b.destroyed;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) => !(a == b);
		public static implicit operator bool(Object o) => !(o is null) && !o.destroyed;
		public override bool Equals(object o) => o is null ? destroyed : ReferenceEquals(this, o);
		public override int GetHashCode() => GetInstanceID();

		public static void Destroy(Object obj) => Destroy(obj, 0f);
		public static void Destroy(Object obj, float t) { if (!(obj is null) && !obj.destroyed) Engine.ScheduleDestroy(obj, t); }
		public static void DestroyImmediate(Object obj) { if (!(obj is null)) Engine.DestroyNow(obj); }
		public static void DontDestroyOnLoad(Object obj)
		{
			GameObject g = obj as GameObject ?? (obj as Component)?.gameObject;
			// A child object makes its root persist here, whereas Unity only warns for a
			// GameObject that is not a root.
			if (!(g is null)) g.transform.root.gameObject.keep = true;
		}

		public static T Instantiate<T>(T original) where T : Object => (T)Clone(original, null, null);
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Clone(original, position, rotation);

		public static Object FindObjectOfType(Type type) { var all = FindObjectsOfType(type); return all.Length > 0 ? all[0] : null; }
		public static Object[] FindObjectsOfType(Type type)
		{
			var list = new List<Object>();
			foreach (GameObject g in Engine.ActiveObjects())
			{
				if (type.IsInstanceOfType(g)) list.Add(g);
				foreach (Component c in g.components) if (type.IsInstanceOfType(c) && !c.destroyed) list.Add(c);
			}
			return list.ToArray();
		}

		static Object Clone(Object original, Vector3? pos, Quaternion? rot)
		{
			if (original is null || original.destroyed) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject src = original as GameObject ?? (original as Component)?.gameObject;
			if (src is null)
			{
				var copy = (Object)Activator.CreateInstance(original.GetType(), true);
				CopyFields(original, copy, new Dictionary<Object, Object>());
				copy.name = original.name + "(Clone)";
				return copy;
			}
			var map = new Dictionary<Object, Object>();
			Engine.loading++;
			GameObject root;
			try
			{
				root = CopyTree(src, null, map);
				foreach (var pair in map) if (pair.Key is Component c && !(c is Transform)) CopyFields(c, pair.Value, map);
				root.name = src.name + "(Clone)";
				Transform rt = root.transform;
				rt.localPosition = pos ?? src.transform.position;
				rt.localRotation = rot ?? src.transform.rotation;
			}
			finally { Engine.loading--; }
			if (Engine.loading == 0) Engine.RefreshTree(root);
			return map[original];
		}

		static GameObject CopyTree(GameObject g, Transform parent, Dictionary<Object, Object> map)
		{
			var copy = new GameObject(g.name, parent, false);
			copy.tag = g.tag; copy.layer = g.layer; copy.active = g.active; copy.hideFlags = g.hideFlags;
			Transform t = g.transform, ct = copy.transform;
			ct.localPosition = t.localPosition; ct.localRotation = t.localRotation; ct.localScale = t.localScale;
			map[g] = copy; map[t] = ct;
			foreach (Component c in g.components.ToArray())
				if (!(c is Transform) && !c.destroyed) map[c] = copy.AddComponentRaw(c.GetType());
			foreach (Transform child in t.children.ToArray()) CopyTree(child.gameObject, ct, map);
			return copy;
		}

		static IEnumerable<FieldInfo> Fields(Type t)
		{
			for (; t != null && t != typeof(Object); t = t.BaseType)
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (!f.IsDefined(typeof(NonSerializedAttribute), false) && !f.IsInitOnly) yield return f;
		}

		static void CopyFields(object from, object to, Dictionary<Object, Object> map, int depth = 0)
		{
			foreach (var f in Fields(from.GetType())) f.SetValue(to, Remap(f.GetValue(from), map, depth));
			if (from is Object fo && to is Object tobj) tobj.hideFlags = fo.hideFlags;
		}

		static object Remap(object v, Dictionary<Object, Object> map, int depth)
		{
			if (v == null) return null;
			if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
			Type t = v.GetType();
			if (v is Array a)
			{
				var na = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) na.SetValue(Remap(a.GetValue(i), map, depth), i);
				return na;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				var nl = (IList)Activator.CreateInstance(t);
				foreach (object e in (IList)v) nl.Add(Remap(e, map, depth));
				return nl;
			}
			if (depth < 7 && t.IsClass && !(v is Delegate) && t.IsDefined(typeof(SerializableAttribute), false) && (t.Namespace == null || !t.Namespace.StartsWith("System")))
			{
				object c = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
				CopyFields(v, c, map, depth + 1);
				return c;
			}
			// Values of other types, such as a Dictionary, end up shared between original and
			// clone here, whereas Unity skips such fields and leaves the clone's defaults.
			return v;
		}
	}
}
