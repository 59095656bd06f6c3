// Stand-in for the Unity player's loop (host side, not Unity API): the scene's objects, one frame a
// call, coroutines, trigger messages, deferred Destroy, Instantiate's copy and scene loading.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	public static class Player {
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Routine> routines = new List<Routine>();
		internal static readonly List<Object> doomed = new List<Object>();
		internal static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
		internal static float time;
		internal static string activeScene, pendingScene;
		static int frameCount;
		static bool inFrame, building;
		static readonly List<Component> waking = new List<Component>();
		static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
		static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();

		internal class Routine {
			public MonoBehaviour owner;
			public IEnumerator body;
			public int frame;
			public float resumeAt;
		}

		/// <summary>Registers the code that builds a scene, for SceneManager.LoadScene.</summary>
		public static void AddScene (string name, Action build) { scenes[name] = build; }

		/// <summary>Keeps a hierarchy out of the scene: no messages, no physics, not found; only Instantiate copies it.</summary>
		public static void KeepAsPrefab (GameObject root) { root.prefab = true; }

		/// <summary>Destroys every object at once and forgets their coroutines and contacts.</summary>
		public static void Clear () {
			foreach (GameObject g in objects) {
				g.destroyed = true;
				foreach (Component c in g.components) c.destroyed = true;
			}
			objects.Clear();
			routines.Clear();
			doomed.Clear();
			touching.Clear();
		}

		internal static void Load (string name) {
			if (inFrame) {
				pendingScene = name;
				return;
			}
			Clear();
			activeScene = name;
			// Awake and OnEnable wait until the builder has set every field, as the inspector would.
			building = true;
			try {
				scenes[name]();
			} finally {
				building = false;
			}
			foreach (Component c in waking.ToArray()) Wake(c);
			waking.Clear();
		}

		/// <summary>One frame: Start, Update, coroutines, triggers, then Destroy; the keys are down for this frame only.</summary>
		public static void Frame (float deltaTime, params KeyCode[] down) {
			inFrame = true;
			Time.deltaTime = deltaTime;
			time += deltaTime;
			frameCount++;
			keys.UnionWith(down);
			foreach (MonoBehaviour b in Live<MonoBehaviour>()) {
				if (!b.started) {
					b.started = true;
					Send(b, "Start");
				}
			}
			foreach (MonoBehaviour b in Live<MonoBehaviour>()) {
				if (b.started && b.enabled && b.gameObject.activeInHierarchy) {
					Send(b, "Update");
					Send(b, "FixedUpdate");
				}
			}
			foreach (Routine r in routines.ToArray()) {
				if (routines.Contains(r) && frameCount > r.frame && time >= r.resumeAt - 1e-4f) Step(r);
			}
			Triggers();
			foreach (Object o in doomed.ToArray()) Remove(o);
			doomed.Clear();
			routines.RemoveAll(r => r.owner.destroyed);
			keys.Clear();
			inFrame = false;
			if (pendingScene != null) {
				string name = pendingScene;
				pendingScene = null;
				Load(name);
			}
		}

		/// <summary>Awake (once) and OnEnable, for a behaviour that is now active in the scene.</summary>
		internal static void Wake (Component c) {
			if (building) {
				waking.Add(c);
				return;
			}
			if (!(c is MonoBehaviour b) || b.destroyed || !b.gameObject.inScene || !b.gameObject.activeInHierarchy) return;
			if (!b.awoken) {
				b.awoken = true;
				Send(b, "Awake");
			}
			if (b.enabled) Send(b, "OnEnable");
		}

		/// <summary>The enabled components of type T on live, active scene objects.</summary>
		internal static List<T> Live<T> () where T : Component {
			List<T> found = new List<T>();
			foreach (GameObject g in objects) {
				if (!g.inScene || !g.activeInHierarchy) continue;
				foreach (Component c in g.components) {
					if (c is T t && !(c is Behaviour b && !b.enabled)) found.Add(t);
				}
			}
			return found;
		}

		/// <summary>Calls a message by name, as Unity does; an exception is logged and the frame goes on.</summary>
		internal static object Send (Component c, string name, params object[] args) {
			(Type, string, int) key = (c.GetType(), name, args.Length);
			if (!methods.TryGetValue(key, out MethodInfo m)) {
				for (Type t = c.GetType(); m == null && t != null; t = t.BaseType) {
					m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.FirstOrDefault(x => x.Name == name && x.GetParameters().Length == args.Length);
				}
				methods[key] = m;
			}
			try {
				return m?.Invoke(c, args);
			} catch (TargetInvocationException e) {
				Console.Error.WriteLine(e.InnerException);
				return null;
			}
		}

		internal static void Run (MonoBehaviour owner, IEnumerator body) {
			Routine r = new Routine { owner = owner, body = body };
			routines.Add(r);
			Step(r);
		}

		static void Step (Routine r) {
			bool more;
			try {
				more = r.body.MoveNext();
			} catch (Exception e) {
				Console.Error.WriteLine(e);
				more = false;
			}
			if (!more) {
				routines.Remove(r);
				return;
			}
			r.frame = frameCount;
			r.resumeAt = r.body.Current is WaitForSeconds w ? time + w.seconds : time;
		}

		/// <summary>Enter on a pair's first overlapping frame, Stay after; a trigger and a Rigidbody are needed.</summary>
		static void Triggers () {
			List<Collider> cols = Live<Collider>();
			bool[] body = cols.Select(c => HasBody(c.transform)).ToArray();
			HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
			for (int i = 0; i < cols.Count; i++) {
				for (int j = i + 1; j < cols.Count; j++) {
					Collider a = cols[i], b = cols[j];
					if (!(a.isTrigger || b.isTrigger) || !(body[i] || body[j]) || !a.Overlaps(b)) continue;
					string message = touching.Contains((a, b)) ? "OnTriggerStay" : "OnTriggerEnter";
					now.Add((a, b));
					foreach (MonoBehaviour m in a.gameObject.components.OfType<MonoBehaviour>().ToArray()) Send(m, message, b);
					foreach (MonoBehaviour m in b.gameObject.components.OfType<MonoBehaviour>().ToArray()) Send(m, message, a);
				}
			}
			touching = now;
		}

		static bool HasBody (Transform t) => t != null && (t.GetComponent<Rigidbody>() != null || HasBody(t.parentTransform));

		static void Remove (Object o) {
			if (o.destroyed) return;
			o.destroyed = true;
			if (o is Component c) {
				c.gameObject.components.Remove(c);
				return;
			}
			GameObject g = (GameObject)o;
			foreach (Transform child in g.transform.children.ToArray()) Remove(child.gameObject);
			foreach (Component c2 in g.components) c2.destroyed = true;
			g.transform.SetParent(null);
			objects.Remove(g);
		}

		/// <summary>
		/// Copies a hierarchy as a new scene root and wakes it. References into the hierarchy point at
		/// the copies; arrays, lists and [Serializable] classes are copied, not shared.
		/// </summary>
		internal static Dictionary<object, object> Copy (GameObject source) {
			Dictionary<object, object> map = new Dictionary<object, object>();
			GameObject root = CopyTree(source, null, map);
			root.name += "(Clone)";
			foreach (KeyValuePair<object, object> pair in map.ToArray()) {
				if (pair.Key is Component) CopyFields(pair.Key, pair.Value, map);
			}
			root.transform.localPosition = source.transform.position;
			root.transform.localRotation = source.transform.rotation;
			foreach (Component c in root.GetComponentsInChildren<Component>()) Wake(c);
			return map;
		}

		static GameObject CopyTree (GameObject source, Transform parent, Dictionary<object, object> map) {
			GameObject copy = new GameObject(source.name) { tag = source.tag, active = source.active };
			copy.transform.SetParent(parent);
			map[source] = copy;
			map[source.transform] = copy.transform;
			foreach (Component c in source.components.Skip(1)) {
				Component cc = (Component)Activator.CreateInstance(c.GetType(), true);
				copy.Attach(cc);
				map[c] = cc;
			}
			foreach (Transform child in source.transform.children) CopyTree(child.gameObject, copy.transform, map);
			return copy;
		}

		// Unity serializes public fields; the stand-ins' own state is copied whole.
		static void CopyFields (object from, object to, Dictionary<object, object> map) {
			for (Type t = from.GetType(); t != null && t != typeof(Object); t = t.BaseType) {
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if (f.IsDefined(typeof(NonSerializedAttribute)) || f.IsInitOnly || !(f.IsPublic || t.Assembly == typeof(Player).Assembly)) continue;
					f.SetValue(to, CopyValue(f.GetValue(from), map));
				}
			}
		}

		static object CopyValue (object value, Dictionary<object, object> map) {
			Type t = value?.GetType();
			if (value is Object o) return map.TryGetValue(o, out object copy) ? copy : o;
			if (value == null || t.IsValueType || value is string || value is Delegate) return value;
			if (value is Array a) {
				Array array = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) array.SetValue(CopyValue(a.GetValue(i), map), i);
				return array;
			}
			if (value is IList list) {
				IList copyList = (IList)Activator.CreateInstance(t);
				foreach (object item in list) copyList.Add(CopyValue(item, map));
				return copyList;
			}
			if (!t.IsDefined(typeof(SerializableAttribute))) return value;
			object instance = Activator.CreateInstance(t, true);
			CopyFields(value, instance, map);
			return instance;
		}
	}
}
