// Stand-in for UnityEngine.GameObject: a named node holding a Transform and components, active or not,
// found by name, path or tag. A blank placeholder (missing art) makes up the children and components asked of it.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool activeFlag = true;
		internal bool inScene;      // false for assets (prefabs loaded from Resources): no Awake/Update, not found
		internal bool placeholder;  // blank stand-in for missing art
		Transform _transform;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, true) { }
		public GameObject(string name, params Type[] components) : this(name, true)
		{
			foreach (var t in components) AddComponent(t);
		}
		internal GameObject(string name, bool inScene)
		{
			this.name = name;
			this.inScene = inScene;
			if (inScene) Engine.objects.Add(this);
			_transform = new Transform();
			_transform.go = this;
			components.Add(_transform);
		}

		public Transform transform { get { return _transform; } }
		public GameObject gameObject { get { return this; } }
		public string tag { get; set; } = "Untagged";
		public int layer { get; set; }
		/// <summary>
		/// An undefined tag just compares unequal in this stub, whereas Unity also logs an error
		/// for it.
		/// </summary>
		public bool CompareTag(string tag) { return this.tag == tag; }

		public bool activeSelf { get { return activeFlag; } }
		public bool activeInHierarchy
		{
			get { return activeFlag && (_transform.parent == null || _transform.parent.gameObject.activeInHierarchy); }
		}
		public void SetActive(bool value)
		{
			if (activeFlag == value) return;
			var before = Engine.ActiveStates(this);
			activeFlag = value;
			Engine.ActiveChanged(before);
		}

		public Camera camera { get { return GetComponent<Camera>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Light light { get { return GetComponent<Light>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type componentType) { return Engine.AddComponent(this, componentType); }

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public Component GetComponent(Type type)
		{
			foreach (var c in components) if (type.IsInstanceOfType(c) && !c.destroyed) return c;
			// On a placeholder object, asking for a missing concrete component type adds one and
			// starts it, whereas Unity's GetComponent returns null when the component is absent.
			if (placeholder && typeof(Component).IsAssignableFrom(type) && !type.IsAbstract) return Engine.StartNow(AddComponent(type));
			return null;
		}
		public T[] GetComponents<T>() { return components.Where(c => c is T && !c.destroyed).Cast<T>().ToArray(); }
		public T GetComponentInChildren<T>() { T found = GetComponentsInChildren<T>(false).FirstOrDefault(); return found != null || !placeholder ? found : GetComponent<T>(); }
		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			var list = new List<T>();
			foreach (var go in Engine.Subtree(this))
				if (includeInactive || go.activeInHierarchy)
					foreach (var c in go.components) if (c is T t && !c.destroyed) list.Add(t);
			return list.ToArray();
		}

		public void SendMessage(string methodName) { Engine.Send(this, methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value) { Engine.Send(this, methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, SendMessageOptions options) { Engine.Send(this, methodName, null, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) { Engine.Send(this, methodName, value, options); }
		public void BroadcastMessage(string methodName) { Engine.Broadcast(this, methodName, null, SendMessageOptions.RequireReceiver); }
		public void BroadcastMessage(string methodName, object parameter) { Engine.Broadcast(this, methodName, parameter, SendMessageOptions.RequireReceiver); }
		public void BroadcastMessage(string methodName, SendMessageOptions options) { Engine.Broadcast(this, methodName, null, options); }
		public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options) { Engine.Broadcast(this, methodName, parameter, options); }

		public static GameObject Find(string name)
		{
			if (name == null) return null;
			var parts = name.TrimStart('/').Split(new[] { '/' }, 2);
			foreach (var go in Engine.objects.ToArray())
			{
				if (go.destroyed || go.name != parts[0] || !go.activeInHierarchy) continue;
				if (name.StartsWith("/") && go.transform.parent != null) continue;
				if (parts.Length == 1) return go;
				var t = go.transform.Find(parts[1]);
				if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
			}
			return null;
		}
		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			// An undefined tag gives an empty array in this stub, unlike Unity, which throws.
			return Engine.objects.Where(go => !go.destroyed && go.tag == tag && go.activeInHierarchy).ToArray();
		}
	}
}
