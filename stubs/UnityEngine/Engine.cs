// Stand-in for the Unity player itself: the scene's objects, the frame loop in Unity's order, scene loading,
// messages by reflection, Instantiate's cloning, Unity's serialized-field defaults and settings applied from JSON.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
	public static class Engine
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Object> destroyQueue = new List<Object>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<Invocation> invokes = new List<Invocation>();
		static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static readonly List<KeyValuePair<string, AsyncOperation>> sceneLoads = new List<KeyValuePair<string, AsyncOperation>>();
		static readonly List<MonoBehaviour> deferred = new List<MonoBehaviour>();
		static int building;
		static float fixedTime;

		internal class Invocation { public MonoBehaviour owner; public string methodName; public float due; }

		public static string ResourcesRoot { get; set; } = Path.Combine(AppContext.BaseDirectory, "Resources");
		// Every exception that a script threw inside the loop (Unity logs them and goes on).
		public static readonly List<Exception> Exceptions = new List<Exception>();
		// What immediate-mode GUI (OnGUI) showed in the last frame: its labels.
		public static string[] GuiLabels { get { return GUILayout.labels.ToArray(); } }
		// The GameObjects of the scene (not assets), roots and children.
		public static GameObject[] AllObjects { get { return objects.Where(o => !o.destroyed).ToArray(); } }

		// ---- loop -------------------------------------------------------------------------------------------

		public static void Reset()
		{
			foreach (var go in objects.ToArray()) if (go.transform.parent == null && !go.destroyed) DestroyNow(go);
			objects.Clear();
			destroyQueue.Clear();
			coroutines.Clear();
			invokes.Clear();
			scenes.Clear();
			sceneLoads.Clear();
			deferred.Clear();
			building = 0;
			fixedTime = 0f;
			Exceptions.Clear();
			Time.Reset();
			Input.Reset();
			Resources.Reset();
			Physics.Reset();
			Application.quitRequested = false;
			PlayerPrefs.Reload();
		}

		public static void RunFrames(int n, float dt = 1f / 30f) { for (int i = 0; i < n; i++) Frame(dt); }
		public static void RunSeconds(float s, float dt = 1f / 30f) { for (float t = 0f; t < s - 1e-4f; t += dt) Frame(dt); }

		public static void Frame(float dt = 1f / 30f)
		{
			Time.Advance(dt);
			foreach (var load in sceneLoads.ToArray())
			{
				sceneLoads.Remove(load);
				if (scenes.TryGetValue(load.Key, out var build)) BuildScene(build);
				else Debug.Log("Scene '" + load.Key + "' is not registered: nothing loaded");
				load.Value.progress = 1f;
				load.Value.isDone = true;
			}
			CallStarts();

			float frameDelta = Time.deltaTime;
			fixedTime += frameDelta;
			// Nothing caps the catch-up in this stub. With a fixedDeltaTime of 0.02, a single
			// Frame(1f) runs FixedUpdate and Physics.Step about 50 times. Unity limits how much
			// time one frame may simulate through Time.maximumDeltaTime.
			while (Time.fixedDeltaTime > 0f && fixedTime >= Time.fixedDeltaTime)
			{
				fixedTime -= Time.fixedDeltaTime;
				Time.deltaTime = Time.fixedDeltaTime;
				ForEachBehaviour("FixedUpdate");
				Physics.Step(Time.fixedDeltaTime);
			}
			Time.deltaTime = frameDelta;

			ForEachBehaviour("Update");
			foreach (var c in coroutines.ToArray()) if (!c.done && c.Ready()) c.Step();
			foreach (var go in objects.ToArray())
				if (!go.destroyed && go.activeInHierarchy)
					foreach (var a in go.components.OfType<Animator>().ToArray()) if (a.enabled) a.Step(Time.deltaTime);
			ForEachBehaviour("LateUpdate");
			GUILayout.labels.Clear();
			ForEachBehaviour("OnGUI");
			foreach (var c in coroutines.ToArray()) if (!c.done && c.waitsForEndOfFrame) c.Step();

			foreach (var inv in invokes.ToArray())
			{
				if (inv.due > Time.time || !invokes.Contains(inv)) continue;
				invokes.Remove(inv);
				if (inv.owner) Call(inv.owner, FindMethod(inv.owner.GetType(), inv.methodName, 0), null);
			}
			while (destroyQueue.Count > 0)
			{
				var o = destroyQueue[0];
				destroyQueue.RemoveAt(0);
				if (o) DestroyNow(o);
			}
			Input.EndFrame();
		}

		static void CallStarts()
		{
			for (bool again = true; again;)
			{
				again = false;
				foreach (var mb in Behaviours())
				{
					if (mb.started || !mb.awoken || !mb.enabledFlag || mb.destroyed || !mb.gameObject.activeInHierarchy) continue;
					mb.started = true;
					again = true;
					CallMethod(mb, "Start");
				}
			}
		}

		// A component that the missing art held from its load on: a renderer has the art's (blank) materials,
		// a script has started by the time anyone asks for it.
		internal static Component StartNow(Component c)
		{
			if (c is Renderer r) r.sharedMaterials = new[] { new Material((Shader)null), new Material((Shader)null), new Material((Shader)null) };
			if (c is MonoBehaviour mb && mb.awoken && !mb.started && mb.enabledFlag && mb.gameObject.activeInHierarchy)
			{
				mb.started = true;
				CallMethod(mb, "Start");
			}
			return c;
		}

		static List<MonoBehaviour> Behaviours()
		{
			var list = new List<MonoBehaviour>();
			foreach (var go in objects.ToArray())
				if (!go.destroyed && go.activeInHierarchy)
					foreach (var c in go.components.ToArray()) if (c is MonoBehaviour mb) list.Add(mb);
			return list;
		}

		static void ForEachBehaviour(string method)
		{
			foreach (var mb in Behaviours())
				if (mb.started && mb.enabledFlag && !mb.destroyed && mb.gameObject.activeInHierarchy) CallMethod(mb, method);
		}

		// ---- scenes ------------------------------------------------------------------------------------------

		public static void RegisterScene(string name, Action build) { scenes[name] = build; }

		// Runs build (which makes GameObjects and components and sets their fields, as a scene file would), then
		// Awake and OnEnable of every script it added, as Unity does once a scene is loaded.
		public static void BuildScene(Action build)
		{
			building++;
			try { build(); }
			finally { building--; }
			if (building > 0) return;
			while (deferred.Count > 0)
			{
				var mb = deferred[0];
				deferred.RemoveAt(0);
				if (!mb.destroyed && mb.gameObject.activeInHierarchy) Wake(mb);
			}
		}

		internal static AsyncOperation LoadSceneAsync(string name)
		{
			var op = new AsyncOperation();
			sceneLoads.Add(new KeyValuePair<string, AsyncOperation>(name, op));
			return op;
		}

		// ---- lifecycle ---------------------------------------------------------------------------------------

		internal static Component AddComponent(GameObject go, Type type)
		{
			if (type == typeof(Transform)) return go.transform;
			foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (r.m_Type0 != null && go.GetComponent(r.m_Type0) == null) AddComponent(go, r.m_Type0);
			var c = (Component)Activator.CreateInstance(type, true);
			c.go = go;
			go.components.Add(c);
			InitSerializedFields(c);
			if (c is MonoBehaviour mb && go.inScene && go.activeInHierarchy) Wake(mb);
			return c;
		}

		// Awake (once) then OnEnable, when its GameObject is active in the scene.
		static void Wake(MonoBehaviour mb)
		{
			if (!mb.awoken && building > 0) { deferred.Add(mb); return; }
			if (!mb.awoken)
			{
				mb.awoken = true;
				CallMethod(mb, "Awake");
			}
			if (mb.enabledFlag && !mb.destroyed && mb.gameObject.activeInHierarchy) CallMethod(mb, "OnEnable");
		}

		static void Sleep(MonoBehaviour mb)
		{
			if (mb.awoken && mb.enabledFlag) CallMethod(mb, "OnDisable");
			foreach (var c in coroutines.ToArray()) if (c.owner == mb) c.Stop();
		}

		internal static List<GameObject> Subtree(GameObject root)
		{
			var list = new List<GameObject> { root };
			for (int i = 0; i < list.Count; i++)
				foreach (var t in list[i].transform.children) list.Add(t.gameObject);
			return list;
		}

		internal static List<KeyValuePair<GameObject, bool>> ActiveStates(GameObject root)
		{
			return Subtree(root).Select(g => new KeyValuePair<GameObject, bool>(g, g.activeInHierarchy)).ToList();
		}

		internal static void ActiveChanged(List<KeyValuePair<GameObject, bool>> before)
		{
			foreach (var kv in before)
			{
				var go = kv.Key;
				if (!go.inScene || go.destroyed || go.activeInHierarchy == kv.Value) continue;
				foreach (var c in go.components.ToArray())
					if (c is MonoBehaviour mb && !mb.destroyed)
					{
						if (go.activeInHierarchy) Wake(mb);
						else Sleep(mb);
					}
			}
		}

		internal static void EnabledChanged(Behaviour b)
		{
			if (!(b is MonoBehaviour mb) || mb.go == null || !mb.go.inScene || !mb.go.activeInHierarchy || !mb.awoken) return;
			CallMethod(mb, mb.enabledFlag ? "OnEnable" : "OnDisable");
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj.destroyed) return;
			if (obj is GameObject go)
			{
				var all = Subtree(go);
				foreach (var g in all)
					foreach (var c in g.components.ToArray()) if (c is MonoBehaviour mb) Unload(mb);
				if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
				foreach (var g in all)
				{
					g.destroyed = true;
					foreach (var c in g.components) c.destroyed = true;
					objects.Remove(g);
				}
			}
			else if (obj is Component c)
			{
				// Destroying a Transform does nothing and reports nothing in this stub, whereas
				// Unity refuses it and logs an error.
				if (c is Transform) return;
				if (c is MonoBehaviour mb) Unload(mb);
				c.destroyed = true;
				c.go.components.Remove(c);
			}
			else obj.destroyed = true;
		}

		static void Unload(MonoBehaviour mb)
		{
			if (mb.destroyed) return;
			if (mb.go.inScene && mb.go.activeInHierarchy) Sleep(mb);
			if (mb.awoken) CallMethod(mb, "OnDestroy");
			foreach (var c in coroutines.ToArray()) if (c.owner == mb) c.Stop();
			invokes.RemoveAll(i => i.owner == mb);
		}

		// ---- reflection and messages --------------------------------------------------------------------------

		static readonly Dictionary<string, MethodInfo> methodCache = new Dictionary<string, MethodInfo>();

		// The instance method of that name (any access, declared on the type or a base) with 0 or 1 parameters,
		// the one with paramCount parameters first.
		internal static MethodInfo FindMethod(Type type, string name, int paramCount)
		{
			string key = type.FullName + ":" + name + ":" + paramCount;
			if (methodCache.TryGetValue(key, out var found)) return found;
			var all = new List<MethodInfo>();
			for (var t = type; t != null && t != typeof(Object); t = t.BaseType)
				all.AddRange(t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.Where(m => m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition));
			found = all.FirstOrDefault(m => m.GetParameters().Length == paramCount) ?? all.FirstOrDefault();
			methodCache[key] = found;
			return found;
		}

		internal static void CallMethod(object target, string name)
		{
			var m = FindMethod(target.GetType(), name, 0);
			if (m != null && m.GetParameters().Length == 0) Call(target, m, null);
		}

		internal static void Call(object target, MethodInfo m, object value)
		{
			if (m == null) return;
			object result;
			try
			{
				var ps = m.GetParameters();
				object[] args = null;
				if (ps.Length == 1)
					args = new[] { value != null || !ps[0].ParameterType.IsValueType ? value : Activator.CreateInstance(ps[0].ParameterType) };
				result = m.Invoke(target, args);
			}
			catch (Exception e) { Report(e); return; }
			if (result is IEnumerator e2 && target is MonoBehaviour mb) mb.StartCoroutine(e2);
		}

		internal static void Report(Exception e)
		{
			while (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
			Exceptions.Add(e);
			Debug.Log("Exception: " + e);
		}

		internal static bool Send(GameObject go, string methodName, object value, SendMessageOptions options)
		{
			bool received = false;
			foreach (var c in go.components.ToArray())
			{
				if (!(c is MonoBehaviour) || c.destroyed) continue;
				var m = FindMethod(c.GetType(), methodName, value == null ? 0 : 1);
				if (m == null) continue;
				received = true;
				Call(c, m, value);
			}
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.Log("SendMessage " + methodName + " has no receiver on " + go.name + "!");
			return received;
		}

		internal static void Broadcast(GameObject root, string methodName, object value, SendMessageOptions options)
		{
			bool any = false;
			foreach (var go in Subtree(root))
				if (go == root || go.activeInHierarchy) any |= Send(go, methodName, value, SendMessageOptions.DontRequireReceiver);
			if (!any && options == SendMessageOptions.RequireReceiver)
				Debug.Log("BroadcastMessage " + methodName + " has no receiver on " + root.name + "!");
		}

		// ---- serialized fields ---------------------------------------------------------------------------------

		static readonly Type[] engineBases = { typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(ScriptableObject) };

		static IEnumerable<FieldInfo> Fields(Type type)
		{
			for (var t = type; t != null && t != typeof(object) && !engineBases.Contains(t); t = t.BaseType)
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					yield return f;
		}

		static bool Serialized(FieldInfo f)
		{
			return (f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && !f.IsNotSerialized && !f.IsInitOnly;
		}

		static bool IsSerializableClass(Type t)
		{
			return t.IsClass && !t.IsAbstract && t != typeof(string) && !typeof(Object).IsAssignableFrom(t)
				&& !typeof(Delegate).IsAssignableFrom(t) && t.IsDefined(typeof(SerializableAttribute), false)
				&& t.Assembly != typeof(object).Assembly && t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null;
		}

		static bool IsList(Type t) { return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>); }

		// Unity's defaults for serialized fields: null arrays, lists and [Serializable] objects become empty ones.
		internal static void InitSerializedFields(object target) { InitSerializedFields(target, new HashSet<Type>()); }

		static void InitSerializedFields(object target, HashSet<Type> open)
		{
			// Here, a field whose type is already being filled further up this chain stays null,
			// so a class with a field of its own type gets no nested instance. Unity fills such
			// nesting down to its serialization depth limit of 10 levels.
			if (!open.Add(target.GetType())) return;
			foreach (var f in Fields(target.GetType()))
			{
				if (!Serialized(f) || f.GetValue(target) != null) continue;
				var t = f.FieldType;
				if (t.IsArray) f.SetValue(target, Array.CreateInstance(t.GetElementType(), 0));
				else if (IsList(t)) f.SetValue(target, Activator.CreateInstance(t));
				else if (IsSerializableClass(t) && !open.Contains(t))
				{
					var v = Activator.CreateInstance(t, true);
					InitSerializedFields(v, open);
					f.SetValue(target, v);
				}
			}
			open.Remove(target.GetType());
		}

		// ---- Instantiate ---------------------------------------------------------------------------------------

		internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
		{
			if (!(original is GameObject) && !(original is Component))
			{
				var copy = original.CopyShallow();
				copy.name = original.name + "(Clone)";
				return copy;
			}
			var srcRoot = original as GameObject ?? ((Component)original).gameObject;
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			var sources = Subtree(srcRoot);
			foreach (var s in sources)
			{
				var g = new GameObject(s.name, true) { activeFlag = s.activeFlag, tag = s.tag, layer = s.layer, placeholder = s.placeholder, hideFlags = s.hideFlags };
				map[s] = g;
				map[s.transform] = g.transform;
				g.transform.localPosition = s.transform.localPosition;
				g.transform.localRotation = s.transform.localRotation;
				g.transform.localScale = s.transform.localScale;
				if (s != srcRoot)
				{
					var p = (Transform)map[s.transform.parent];
					g.transform.parentT = p;
					p.children.Add(g.transform);
				}
			}
			var pairs = new List<KeyValuePair<Component, Component>>();
			foreach (var s in sources)
				foreach (var c in s.components)
				{
					if (c is Transform || c.destroyed) continue;
					var cc = (Component)Activator.CreateInstance(c.GetType(), true);
					var g = (GameObject)map[s];
					cc.go = g;
					g.components.Add(cc);
					map[c] = cc;
					pairs.Add(new KeyValuePair<Component, Component>(c, cc));
				}
			foreach (var kv in pairs)
			{
				// Every instance field is copied, including private fields without SerializeField
				// and public [NonSerialized] ones: value types and strings as they are, arrays and
				// lists deeply. Unity's Instantiate copies only serialized fields and leaves the
				// others at their initial values.
				foreach (var f in Fields(kv.Key.GetType()))
					f.SetValue(kv.Value, CopyValue(f.GetValue(kv.Key), f.GetValue(kv.Value), map));
				if (kv.Key is Behaviour b) ((Behaviour)kv.Value).enabledFlag = b.enabledFlag;
			}
			var root = (GameObject)map[srcRoot];
			root.name = srcRoot.name + "(Clone)";
			root.transform.position = position ?? srcRoot.transform.position;
			root.transform.rotation = rotation ?? srcRoot.transform.rotation;
			foreach (var s in sources)
			{
				var g = (GameObject)map[s];
				if (g.activeInHierarchy)
					foreach (var c in g.components.ToArray()) if (c is MonoBehaviour mb && !mb.destroyed) Wake(mb);
			}
			return (Object)map[original];
		}

		// A field's value for a clone: references into the cloned hierarchy go to the clones, arrays, lists and
		// [Serializable] objects are copied, what Unity does not serialize (dictionaries, delegates...) stays fresh.
		static object CopyValue(object v, object fresh, Dictionary<object, object> map)
		{
			if (v == null) return null;
			if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
			var t = v.GetType();
			if (t.IsValueType || v is string) return v;
			if (map.TryGetValue(v, out var done)) return done;
			if (v is Array a)
			{
				var na = Array.CreateInstance(t.GetElementType(), a.Length);
				map[v] = na;
				for (int i = 0; i < a.Length; i++) na.SetValue(CopyValue(a.GetValue(i), null, map), i);
				return na;
			}
			if (IsList(t))
			{
				var nl = (IList)Activator.CreateInstance(t);
				map[v] = nl;
				foreach (var e in (IList)v) nl.Add(CopyValue(e, null, map));
				return nl;
			}
			if (IsSerializableClass(t))
			{
				var n = Activator.CreateInstance(t, true);
				map[v] = n;
				foreach (var f in Fields(t))
					f.SetValue(n, CopyValue(f.GetValue(v), f.GetValue(n), map));
				return n;
			}
			return fresh;
		}

		// ---- settings from JSON ----------------------------------------------------------------------------------

		// Sets target's fields from a JSON file under ResourcesRoot (resourcePath with or without ".json"),
		// by name, recursively, as Unity deserializes a component's values.
		public static void ApplySettings(object target, string resourcePath)
		{
			string file = Path.Combine(ResourcesRoot, resourcePath);
			if (!File.Exists(file)) file += ".json";
			using (var doc = JsonDocument.Parse(File.ReadAllText(file)))
				SetFields(target, doc.RootElement);
		}

		// A prefab whose art is missing but whose scripts and values ship as data: {"Component": {"field": value}},
		// "tag": its tag, and "child/path": {...} for a child object (made blank as art is), built the same way.
		// A reference field given as "@Type" is the prefab root's component of that Type (e.g. a button's target).
		// One given as "./child/path" is that child of the prefab (its Transform, GameObject or component of the field's type).
		static GameObject prefabRoot;
		internal static void BuildPrefab(GameObject go, string json)
		{
			var outer = prefabRoot;
			prefabRoot = go;
			try { using (var doc = JsonDocument.Parse(json)) BuildPrefab(go, doc.RootElement); }
			finally { prefabRoot = outer; }
		}

		static void BuildPrefab(GameObject go, JsonElement json)
		{
			foreach (var p in json.EnumerateObject())
			{
				if (p.Name == "tag") { go.tag = p.Value.GetString(); continue; }
				Type type = TypeNamed(p.Name);
				if (type == null) BuildPrefab(go.transform.Find(p.Name).gameObject, p.Value);
				else SetFields(go.GetComponent(type) ?? go.AddComponent(type), p.Value);
			}
		}

		static Type TypeNamed(string name)
		{
			return AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(name)).FirstOrDefault(t => t != null);
		}

		static void SetFields(object target, JsonElement json)
		{
			foreach (var p in json.EnumerateObject())
			{
				var f = target.GetType().GetField(p.Name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
					?? Fields(target.GetType()).FirstOrDefault(x => x.Name == p.Name);
				var prop = f == null ? target.GetType().GetProperty(p.Name, BindingFlags.Instance | BindingFlags.Public) : null;
				if (prop != null && prop.CanWrite) { prop.SetValue(target, FromJson(p.Value, prop.PropertyType, prop.GetValue(target))); continue; }
				if (f == null) { Debug.Log("ApplySettings: no field " + p.Name + " in " + target.GetType().Name); continue; }
				f.SetValue(target, FromJson(p.Value, f.FieldType, f.GetValue(target)));
			}
		}

		static object FromJson(JsonElement j, Type t, object existing)
		{
			if (j.ValueKind == JsonValueKind.Null) return null;
			if (t.IsEnum)
				return j.ValueKind == JsonValueKind.String ? Enum.Parse(t, j.GetString(), true) : Enum.ToObject(t, j.GetInt64());
			if (t == typeof(string)) return j.ValueKind == JsonValueKind.String ? j.GetString() : j.GetRawText();
			if (t == typeof(bool)) return j.ValueKind == JsonValueKind.Number ? j.GetDouble() != 0 : j.GetBoolean();
			if (t.IsPrimitive || t == typeof(decimal))
				return Convert.ChangeType(j.ValueKind == JsonValueKind.String ? double.Parse(j.GetString(), System.Globalization.CultureInfo.InvariantCulture) : j.GetDouble(), t);
			if (typeof(Object).IsAssignableFrom(t))
			{
				if (prefabRoot != null && j.GetString().StartsWith("./"))
				{
					Transform c = prefabRoot.transform.Find(j.GetString().Substring(2));
					return t == typeof(GameObject) ? c.gameObject : t == typeof(Transform) ? c : (object)c.GetComponent(t);
				}
				if (prefabRoot != null && j.GetString().StartsWith("@"))
					return prefabRoot.GetComponent(TypeNamed(j.GetString().Substring(1)));
				var o = Resources.Load(j.GetString());
				return t.IsInstanceOfType(o) ? o : existing;
			}
			if (t.IsArray)
			{
				var items = j.EnumerateArray().ToArray();
				var old = existing as Array;
				var a = Array.CreateInstance(t.GetElementType(), items.Length);
				for (int i = 0; i < items.Length; i++)
					a.SetValue(FromJson(items[i], t.GetElementType(), old != null && i < old.Length ? old.GetValue(i) : null), i);
				return a;
			}
			if (IsList(t))
			{
				var et = t.GetGenericArguments()[0];
				var l = (IList)Activator.CreateInstance(t);
				foreach (var item in j.EnumerateArray()) l.Add(FromJson(item, et, null));
				return l;
			}
			// structs (Vector2/3/4, Color, Rect...) and classes: fields by name, or an array in declaration order
			var target = existing ?? Activator.CreateInstance(t, true);
			if (t == typeof(Color)) target = new Color(0f, 0f, 0f, 1f); // alpha 1 unless given
			if (j.ValueKind == JsonValueKind.Array)
			{
				var fs = t.GetFields(BindingFlags.Instance | BindingFlags.Public);
				var items = j.EnumerateArray().ToArray();
				for (int i = 0; i < items.Length && i < fs.Length; i++) fs[i].SetValue(target, FromJson(items[i], fs[i].FieldType, null));
			}
			else
			{
				if (existing == null) InitSerializedFields(target);
				SetFields(target, j);
			}
			return target;
		}
	}
}
