// Stand-in for UnityEngine (Unity 4): Object - destroyed-is-null equality, Destroy, Instantiate, FindObjectOfType(s).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		internal bool isDestroyed;
		string objectName = "";

		public virtual string name { get { return objectName; } set { objectName = value; } }

		/// <summary>
		/// Ids here come from the runtime's identity hash, which can repeat for different objects,
		/// whereas Unity gives each object its own instance ID.
		/// </summary>
		public int GetInstanceID() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }

		public override string ToString() { return name + " (" + GetType().Name + ")"; }
		public override bool Equals(object other) { return other is Object o ? this == o : other == null && !this; }
		public override int GetHashCode() { return GetInstanceID(); }

		public static implicit operator bool(Object o) { return !ReferenceEquals(o, null) && !o.isDestroyed; }

		public static bool operator ==(Object a, Object b)
		{
			bool aAlive = a, bAlive = b;
			if (!aAlive || !bAlive) return !aAlive && !bAlive;
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) { return !(a == b); }

		/// <summary>Destroys the object at the end of the frame (after t seconds when t > 0).</summary>
		public static void Destroy(Object obj, float t = 0.0f) { Host.ScheduleDestroy(obj, t); }

		public static void DestroyImmediate(Object obj) { Host.DestroyNow(obj); }

		public static void DontDestroyOnLoad(Object obj)
		{
			GameObject go = obj as GameObject ?? (obj as Component)?.gameObject;
			if (go) go.transform.root.gameObject.keepOnLoad = true;
		}

		/// <summary>The live objects of a type: components on active objects, or active GameObjects.</summary>
		public static Object[] FindObjectsOfType(Type type)
		{
			List<Object> found = new List<Object>();
			foreach (GameObject go in Host.Live()) {
				if (!go.activeInHierarchy) continue;
				if (type.IsInstanceOfType(go)) found.Add(go);
				foreach (Component c in go.components)
					if (type.IsInstanceOfType(c) && !c.isDestroyed) found.Add(c);
			}
			Type elementType = typeof(Object).IsAssignableFrom(type) ? type : typeof(Object);
			Array result = Array.CreateInstance(elementType, found.Count);
			for (int i = 0; i < found.Count; i++) result.SetValue(found[i], i);
			return (Object[]) result;
		}

		public static Object FindObjectOfType(Type type)
		{
			Object[] all = FindObjectsOfType(type);
			return all.Length > 0 ? all[0] : null;
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			Object copy = Instantiate(original);
			Transform t = copy is GameObject g ? g.transform : ((Component) copy).transform;
			t.position = position;
			t.rotation = rotation;
			return copy;
		}

		/// <summary>Copies a GameObject (or a component's GameObject) with its children and components;
		/// references into the copied tree point at the copies. The copy wakes up if it is active.</summary>
		public static Object Instantiate(Object original)
		{
			// Only a GameObject or a Component can be copied here, and any other Object fails this
			// cast and throws, while Unity can also instantiate other objects such as materials.
			GameObject source = original as GameObject ?? ((Component) original).gameObject;
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			GameObject copy;
			using (Host.DeferWake()) {
				copy = CloneTree(source, null, map);
				foreach (KeyValuePair<object, object> pair in map.ToArray())
					if (pair.Key is Component c && !(c is Transform)) CopyFields(c, (Component) pair.Value, map);
				copy.name = source.name + "(Clone)";
			}
			return original is GameObject ? copy : (Object) map[original];
		}

		static GameObject CloneTree(GameObject source, Transform parent, Dictionary<object, object> map)
		{
			GameObject go = new GameObject(source.name);
			go.tag = source.tag;
			go.layer = source.layer;
			go.activeSelfValue = source.activeSelf;
			map[source] = go;
			map[source.transform] = go.transform;
			Transform t = go.transform, st = source.transform;
			t.SetParentRaw(parent);
			t.localPosition = st.localPosition;
			t.localRotation = st.localRotation;
			t.localScale = st.localScale;
			foreach (Component c in source.components) {
				if (c is Transform || c.isDestroyed) continue;
				Component cc = (Component) Activator.CreateInstance(c.GetType(), true);
				map[c] = cc;
				go.Attach(cc);
				Host.Added(cc);
			}
			foreach (Transform child in st.children.ToArray())
				CloneTree(child.gameObject, t, map);
			return go;
		}

		static void CopyFields(Component from, Component to, Dictionary<object, object> map)
		{
			for (Type type = from.GetType(); type != null && type != typeof(Component) && type != typeof(Object); type = type.BaseType) {
				// Every instance field is copied here, including private and non-serialized ones,
				// unless it is marked NonCopied; Unity copies only serialized fields and leaves
				// the rest as a new instance has them.
				foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if (f.IsDefined(typeof(NonCopiedAttribute), false)) continue;
					f.SetValue(to, CopyValue(f.GetValue(from), map));
				}
			}
		}

		static object CopyValue(object value, Dictionary<object, object> map)
		{
			if (value == null) return null;
			if (map.TryGetValue(value, out object mapped)) return mapped;
			if (value is Object) return value;
			if (value is Array array && !array.GetType().GetElementType().IsPrimitive) {
				Array copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
				for (int i = 0; i < array.Length; i++) copy.SetValue(CopyValue(array.GetValue(i), map), i);
				return copy;
			}
			if (value is Array primitives) return primitives.Clone();
			Type type = value.GetType();
			if (value is IList list && type.IsGenericType) {
				IList copy = (IList) Activator.CreateInstance(type);
				foreach (object item in list) copy.Add(CopyValue(item, map));
				return copy;
			}
			// Serializable plain classes are copied by value, as Unity serializes them inline.
			if (type.IsClass && type.IsSerializable && !(value is string) && !(value is Delegate) && type.GetConstructor(Type.EmptyTypes) != null
				&& (type.Namespace == null || !type.Namespace.StartsWith("System"))) {
				object copy = Activator.CreateInstance(type, true);
				// Recording the copy in map turns a plain object reached twice into one shared
				// copy, whereas Unity 4 serializes each reference inline and gives each one its
				// own copy.
				map[value] = copy;
				foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
					f.SetValue(copy, CopyValue(f.GetValue(value), map));
				return copy;
			}
			return value;
		}
	}

	/// <summary>Marks the engine's own per-instance bookkeeping, which Instantiate does not copy.</summary>
	[AttributeUsage(AttributeTargets.Field)]
	internal sealed class NonCopiedAttribute : Attribute { }
}
