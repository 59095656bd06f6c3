// Stand-in for UnityEngine's objects (Object, GameObject, Component, Transform, Behaviour,
// MonoBehaviour): a scene of plain C# objects that Player drives, written for the game's scripts.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	public class Object {
		[NonSerialized] internal bool destroyed;
		[NonSerialized] string objectName;

		public virtual string name { get => objectName; set => objectName = value; }

		/// <summary>Takes effect at the end of the frame.</summary>
		public static void Destroy (Object obj) { Player.doomed.Add(obj); }

		/// <summary>Copies the whole hierarchy as a scene root; a component gives the copy's match.</summary>
		public static T Instantiate<T> (T original) where T : Object {
			GameObject source = original as GameObject ?? (original as Component).gameObject;
			Dictionary<object, object> map = Player.Copy(source);
			return (T)map[original];
		}

		public static T Instantiate<T> (T original, Vector3 position, Quaternion rotation) where T : Object {
			T copy = Instantiate(original);
			Transform t = (copy as GameObject)?.transform ?? (copy as Component).transform;
			t.position = position;
			t.rotation = rotation;
			return copy;
		}

		// As in Unity, a destroyed object compares equal to null.
		public static bool operator == (Object a, Object b) => ReferenceEquals(Live(a), Live(b));
		public static bool operator != (Object a, Object b) => !(a == b);
		static Object Live (Object o) => o is null || o.destroyed ? null : o;
		public override bool Equals (object o) => ReferenceEquals(this, o);
		public override int GetHashCode () => base.GetHashCode();
	}

	public sealed class GameObject : Object {
		public string tag = "Untagged";
		internal bool active = true, prefab;
		internal readonly List<Component> components = new List<Component>();
		public Transform transform { get; }

		public GameObject (string name) {
			this.name = name;
			transform = new Transform();
			Attach(transform);
			Player.objects.Add(this);
		}

		internal void Attach (Component c) {
			c.owner = this;
			components.Add(c);
		}

		public bool activeSelf => active;
		public bool activeInHierarchy => active && (transform.parentTransform is null || transform.parentTransform.gameObject.activeInHierarchy);
		/// <summary>Live and not part of a prefab.</summary>
		internal bool inScene => !destroyed && (transform.parentTransform is null ? !prefab : transform.parentTransform.gameObject.inScene);

		public void SetActive (bool value) {
			bool was = activeInHierarchy;
			active = value;
			if (!was && activeInHierarchy) {
				foreach (Component c in GetComponentsInChildren<Component>()) Player.Wake(c);
			}
			if (!value) Player.routines.RemoveAll(r => !r.owner.gameObject.activeInHierarchy);
		}

		public T AddComponent<T> () where T : Component {
			T c = (T)Activator.CreateInstance(typeof(T), true);
			Attach(c);
			if (activeInHierarchy) Player.Wake(c);
			return c;
		}

		public T GetComponent<T> () => components.OfType<T>().FirstOrDefault();
		public Component GetComponent (Type type) => components.FirstOrDefault(type.IsInstanceOfType);

		/// <summary>This object's and its active descendants' components.</summary>
		public T[] GetComponentsInChildren<T> () {
			List<T> found = new List<T>(components.OfType<T>());
			foreach (Transform child in transform.children) {
				if (child.gameObject.activeInHierarchy) found.AddRange(child.gameObject.GetComponentsInChildren<T>());
			}
			return found.ToArray();
		}

		/// <summary>Live, active scene objects only.</summary>
		public static GameObject Find (string name) =>
			Player.objects.FirstOrDefault(g => g.name == name && g.inScene && g.activeInHierarchy);
	}

	public class Component : Object {
		[NonSerialized] internal GameObject owner;
		[NonSerialized] internal bool awoken, started;

		public GameObject gameObject => owner;
		public Transform transform => owner.transform;
		public string tag => owner.tag;
		public override string name { get => owner.name; set => owner.name = value; }
		public T GetComponent<T> () => owner.GetComponent<T>();
		public Component GetComponent (Type type) => owner.GetComponent(type);
	}

	/// <summary>World position is the parent's world position plus localPosition.</summary>
	public class Transform : Component {
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		[NonSerialized] internal Transform parentTransform;
		[NonSerialized] internal readonly List<Transform> children = new List<Transform>();

		/// <summary>
		/// Unlike Unity, the parent's rotation does not turn localPosition and there is no scale,
		/// so a child at localPosition (1,0,0) under a parent at (5,0,0) turned 90° about z sits at
		/// (6,0,0), not (5,1,0).
		/// </summary>
		public Vector3 position {
			get => parentTransform is null ? localPosition : parentTransform.position + localPosition;
			set => localPosition = parentTransform is null ? value : value - parentTransform.position;
		}

		public Quaternion rotation {
			get => parentTransform is null ? localRotation : parentTransform.rotation * localRotation;
			set => localRotation = parentTransform is null ? value : parentTransform.rotation.Inverse * value;
		}

		public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }

		/// <summary>Setting it keeps the world position and rotation, as in Unity.</summary>
		public Transform parent {
			get => parentTransform;
			set {
				Vector3 p = position;
				Quaternion r = rotation;
				SetParent(value);
				position = p;
				rotation = r;
			}
		}

		internal void SetParent (Transform p) {
			parentTransform?.children.Remove(this);
			parentTransform = p;
			p?.children.Add(this);
		}

		public int childCount => children.Count;
		public Transform GetChild (int index) => children[index];
		/// <summary>
		/// Matches a direct child's name only; Unity's Transform.Find also takes a path such as
		/// "a/b".
		/// </summary>
		public Transform Find (string n) => children.FirstOrDefault(c => c.name == n);

		public void Rotate (Vector3 eulers) { localRotation = localRotation * Quaternion.Euler(eulers); }

		public void RotateAround (Vector3 point, Vector3 axis, float angle) {
			Quaternion q = Quaternion.AngleAxis(angle, axis);
			position = point + q * (position - point);
			rotation = q * rotation;
		}
	}

	public class Behaviour : Component {
		/// <summary>
		/// A plain field here, so changing it calls no OnEnable or OnDisable, as Unity's enabled
		/// property does on an active object.
		/// </summary>
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour {
		/// <summary>Runs the body at once up to its first yield.</summary>
		public void StartCoroutine (IEnumerator routine) { Player.Run(this, routine); }
		public void StartCoroutine (string methodName) { Player.Run(this, (IEnumerator)Player.Send(this, methodName)); }
		public void StartCoroutine (string methodName, object value) { Player.Run(this, (IEnumerator)Player.Send(this, methodName, value)); }
		public static void print (object message) { Debug.Log(message); }
	}

	public class WaitForSeconds {
		internal readonly float seconds;
		public WaitForSeconds (float seconds) { this.seconds = seconds; }
	}

	public static class Debug {
		public static void Log (object message) { Console.WriteLine(message); }
		public static void DrawRay (Vector3 start, Vector3 dir) { }
	}

	public enum KeyCode {
		Space, LeftArrow, UpArrow, RightArrow, DownArrow,
		F1, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
		A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z
	}

	/// <summary>The keys given to this frame's Player.Frame are down; "Jump" is Space.</summary>
	public static class Input {
		public static bool GetKeyDown (KeyCode key) => Player.keys.Contains(key);
		/// <summary>
		/// Any name but "Jump" gives false here, while Unity throws for a button its Input Manager
		/// doesn't define.
		/// </summary>
		public static bool GetButtonDown (string buttonName) => buttonName == "Jump" && GetKeyDown(KeyCode.Space);
	}

	[AttributeUsage(AttributeTargets.Method)]
	public class ContextMenu : Attribute {
		public readonly string menuItem;
		public ContextMenu (string itemName) { menuItem = itemName; }
	}

	public class HideInInspector : Attribute { }

	[AttributeUsage(AttributeTargets.Class)]
	public class RequireComponent : Attribute {
		/// <summary>
		/// The type is ignored here; in Unity, adding the component also adds the required one.
		/// </summary>
		public RequireComponent (Type requiredComponent) { }
	}
}
