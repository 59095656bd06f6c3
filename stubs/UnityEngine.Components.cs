// Stand-in for UnityEngine's built-in components and physics (Renderer, SpriteRenderer, Animator,
// Camera, ParticleSystem, Grid, Collider, BoxCollider, Rigidbody, Physics): written for the game's
// scripts. Nothing is drawn; physics is axis-aligned boxes.
using System;
using System.Linq;

namespace UnityEngine {
	public class Sprite : Object { }

	public class Material : Object {
		public Vector2 mainTextureOffset;
	}

	public class Renderer : Component {
		public Material material;
	}

	public class SpriteRenderer : Renderer {
		public Sprite sprite;
		public Color color = Color.white;
	}

	/// <summary>Keeps what it was told.</summary>
	public class Animator : Behaviour {
		public string lastPlayed, lastTrigger;
		public void Play (string stateName) { lastPlayed = stateName; }
		public void Play (string stateName, int layer, float normalizedTime) { Play(stateName); }
		public void SetTrigger (string name) { lastTrigger = name; }
	}

	public class Camera : Behaviour {
		/// <summary>The enabled camera tagged "MainCamera".</summary>
		public static Camera main => Player.Live<Camera>().FirstOrDefault(c => c.tag == "MainCamera");
	}

	/// <summary>Alive for its duration after Play.</summary>
	public class ParticleSystem : Component {
		public float duration = 1;
		public bool enableEmission = true;
		float playedAt = float.NegativeInfinity;

		ParticleSystem[] Systems (bool withChildren) => withChildren ? gameObject.GetComponentsInChildren<ParticleSystem>() : new[] { this };
		public void Play () { Play(true); }
		public void Play (bool withChildren) {
			foreach (ParticleSystem ps in Systems(withChildren)) ps.playedAt = Player.time;
		}
		public bool IsAlive (bool withChildren) => Systems(withChildren).Any(ps => Player.time < ps.playedAt + ps.duration);
	}

	/// <summary>Cells of one unit from the grid's own position.</summary>
	public class Grid : Behaviour {
		public Vector3Int WorldToCell (Vector3 position) {
			Vector3 p = position - transform.position;
			return new Vector3Int(Mathf.FloorToInt(p.x), Mathf.FloorToInt(p.y), Mathf.FloorToInt(p.z));
		}

		public Vector3 CellToWorld (Vector3Int cell) {
			return transform.position + cell;
		}
	}

	public class Rigidbody : Component { }

	public abstract class Collider : Component {
		public bool isTrigger;
		internal abstract (Vector3 min, Vector3 max) Bounds ();

		internal bool Contains (Vector3 p) {
			(Vector3 min, Vector3 max) = Bounds();
			for (int i = 0; i < 3; i++) {
				if (p[i] <= min[i] || p[i] >= max[i]) return false;
			}
			return true;
		}

		internal bool Overlaps (Collider other) {
			(Vector3 min, Vector3 max) = Bounds();
			(Vector3 otherMin, Vector3 otherMax) = other.Bounds();
			for (int i = 0; i < 3; i++) {
				if (min[i] >= otherMax[i] || otherMin[i] >= max[i]) return false;
			}
			return true;
		}
	}

	/// <summary>An axis-aligned box around the object's position; rotation and scale are not applied.</summary>
	public class BoxCollider : Collider {
		public Vector3 center;
		public Vector3 size = Vector3.one;
		internal override (Vector3 min, Vector3 max) Bounds () {
			Vector3 c = transform.position + center;
			return (c - size / 2, c + size / 2);
		}
	}

	public struct RaycastHit {
		public Collider collider;
		public Vector3 point;
		public float distance;
		public Transform transform => collider?.transform;
	}

	public static class Physics {
		/// <summary>
		/// The nearest box, triggers included, that the ray meets within maxDistance, leaving out a
		/// box that the ray starts inside.
		/// </summary>
		public static bool Raycast (Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance) {
			hitInfo = default;
			Vector3 d = direction / direction.magnitude;
			bool found = false;
			foreach (Collider c in Player.Live<Collider>()) {
				if (c.Contains(origin)) continue;
				(Vector3 min, Vector3 max) = c.Bounds();
				float near = 0, far = maxDistance;
				for (int i = 0; i < 3 && near <= far; i++) {
					if (MathF.Abs(d[i]) < 1e-6f) {
						if (origin[i] < min[i] || origin[i] > max[i]) near = float.PositiveInfinity;
						continue;
					}
					float t1 = (min[i] - origin[i]) / d[i], t2 = (max[i] - origin[i]) / d[i];
					near = MathF.Max(near, MathF.Min(t1, t2));
					far = MathF.Min(far, MathF.Max(t1, t2));
				}
				if (near <= far && (!found || near < hitInfo.distance)) {
					found = true;
					hitInfo = new RaycastHit { collider = c, distance = near, point = origin + d * near };
				}
			}
			return found;
		}
	}
}
