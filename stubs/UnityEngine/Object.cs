// Stand-in for UnityEngine.Object: base of every engine object. A destroyed object compares equal to null,
// Destroy happens at the end of the frame, Instantiate clones a whole GameObject hierarchy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		static int nextId;
		int instanceId = ++nextId;
		string _name;
		internal bool destroyed;
		internal bool dontDestroyOnLoad;

		public virtual string name { get { return _name; } set { _name = value; } }
		public HideFlags hideFlags { get; set; }

		public int GetInstanceID() { return instanceId; }

		/// <summary>
		/// This gives the short type name, as "Main Camera (Camera)", unlike Unity, which gives the
		/// full one, as "Main Camera (UnityEngine.Camera)".
		/// </summary>
		public override string ToString() { return (name ?? "") + " (" + GetType().Name + ")"; }
		public override bool Equals(object other) { return (other == null || other is Object) && this == (other as Object); }
		public override int GetHashCode() { return instanceId; }

		static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
		public static implicit operator bool(Object o) { return !IsNull(o); }
		public static bool operator ==(Object a, Object b)
		{
			if (IsNull(a) || IsNull(b)) return IsNull(a) && IsNull(b);
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }

		public static void Destroy(Object obj)
		{
			if (!IsNull(obj) && !Engine.destroyQueue.Contains(obj)) Engine.destroyQueue.Add(obj);
		}
		public static void DestroyImmediate(Object obj) { if (!IsNull(obj)) Engine.DestroyNow(obj); }
		public static void DontDestroyOnLoad(Object target)
		{
			if (IsNull(target)) return;
			target.dontDestroyOnLoad = true;
			if (target is Component c) c.gameObject.transform.root.gameObject.dontDestroyOnLoad = true;
		}

		public static Object[] FindObjectsOfType(Type type)
		{
			var list = new List<Object>();
			foreach (var go in Engine.objects.ToArray())
			{
				if (!go.activeInHierarchy) continue;
				if (type.IsInstanceOfType(go)) list.Add(go);
				foreach (var c in go.components) if (type.IsInstanceOfType(c) && !c.destroyed) list.Add(c);
			}
			return list.ToArray();
		}

		public static Object Instantiate(Object original) { return Engine.Clone(original, null, null); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Engine.Clone(original, position, rotation); }

		// A plain copy of this object's fields, with its own instance id.
		internal Object CopyShallow()
		{
			var o = (Object)MemberwiseClone();
			o.instanceId = ++nextId;
			o.destroyed = false;
			o.dontDestroyOnLoad = false;
			return o;
		}
	}

	// Stand-in for UnityEngine.ScriptableObject: a data object made by CreateInstance; Awake/OnEnable are called.
	public class ScriptableObject : Object
	{
		public static ScriptableObject CreateInstance(Type type)
		{
			var so = (ScriptableObject)Activator.CreateInstance(type, true);
			so.name = "";
			Engine.InitSerializedFields(so);
			Engine.CallMethod(so, "Awake");
			Engine.CallMethod(so, "OnEnable");
			return so;
		}
		public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }
	}

	// Stand-in for UnityEngine.TextAsset: the text of a data file under Resources.
	public class TextAsset : Object
	{
		public TextAsset() { }
		public TextAsset(string text) { this.text = text; }
		public string text { get; internal set; }
		public byte[] bytes { get; internal set; }
	}
}
