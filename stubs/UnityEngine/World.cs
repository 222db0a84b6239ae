// Stand-in for the 3D-world part of Unity that the game's scripts use: ParticleSystem (play state
// and start colour), Renderer (materials, copied per renderer on first read), Rigidbody and
// RigidbodyConstraints (plain state, nothing is simulated), Collider/BoxCollider, Physics.Raycast
// (a real ray test against the scene's active box colliders), Ray and RaycastHit, Camera
// (Camera.main, fieldOfView, ScreenPointToRay as a real perspective ray), Terrain/TerrainData
// (SampleHeight over a heightmap) and Gizmos (editor-only drawing, so nothing is drawn).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public partial class ParticleSystem : Component
	{
		internal MinMaxGradient startColor = new MinMaxGradient(Color.white);

		public bool isPlaying { get; private set; }
		public MainModule main { get { return new MainModule(this); } }

		/// <summary>Plays this system and the particle systems below it, as Unity does by default.</summary>
		public void Play() { foreach (ParticleSystem p in Family()) p.isPlaying = true; }
		/// <summary>Stops emitting, on this system and those below it.</summary>
		public void Stop() { foreach (ParticleSystem p in Family()) p.isPlaying = false; }
		/// <summary>Removes the live particles; no particles are simulated here, so the play state stays.</summary>
		public void Clear() { }

		ParticleSystem[] Family() { return gameObject.GetComponentsInChildren<ParticleSystem>(true); }

		/// <summary>A view onto the system's main settings: what is set on it is set on the system.</summary>
		public struct MainModule
		{
			readonly ParticleSystem system;
			internal MainModule(ParticleSystem system) { this.system = system; }
			public MinMaxGradient startColor
			{
				get { return system.startColor; }
				set { system.startColor = value; }
			}
		}

		public struct MinMaxGradient
		{
			public Color color;
			public MinMaxGradient(Color color) { this.color = color; }
			public static implicit operator MinMaxGradient(Color color) { return new MinMaxGradient(color); }
		}
	}

	public partial class Renderer : Component
	{
		Material[] slots = new Material[0];
		// The copies this renderer made for itself; readonly, so that Instantiate gives the copy
		// a set of its own and it makes its own copies in turn.
		readonly HashSet<Material> own = new HashSet<Material>();

		/// <summary>
		/// The renderer's materials. As in Unity, the first read replaces the shared materials with
		/// copies of its own (named "... (Instance)"), and later reads return those same copies.
		/// </summary>
		public Material[] materials
		{
			get
			{
				for (int i = 0; i < slots.Length; i++)
					if (slots[i] != null && !own.Contains(slots[i]))
					{
						slots[i] = new Material(slots[i]) { name = slots[i].name + " (Instance)" };
						own.Add(slots[i]);
					}
				return (Material[])slots.Clone();
			}
			set { slots = value == null ? new Material[0] : (Material[])value.Clone(); }
		}
	}

	[Flags]
	public enum RigidbodyConstraints
	{
		None = 0,
		FreezeRotationX = 16,
		FreezeRotationY = 32,
		FreezeRotationZ = 64,
		FreezeRotation = FreezeRotationX | FreezeRotationY | FreezeRotationZ
	}

	/// <summary>Plain state: the stand-in engine does not simulate bodies.</summary>
	public partial class Rigidbody : Component
	{
		public bool useGravity = true;
		public RigidbodyConstraints constraints = RigidbodyConstraints.None;
		/// <summary>Whether all three rotation axes are frozen; it reads and sets constraints.</summary>
		public bool freezeRotation
		{
			get { return (constraints & RigidbodyConstraints.FreezeRotation) == RigidbodyConstraints.FreezeRotation; }
			set
			{
				if (value) constraints |= RigidbodyConstraints.FreezeRotation;
				else constraints &= ~RigidbodyConstraints.FreezeRotation;
			}
		}
	}

	public partial class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;

		/// <summary>Distance along the ray (origin, unit direction) to where it enters the collider; no hit if it starts inside.</summary>
		internal virtual bool Intersect(Vector3 origin, Vector3 direction, out float distance) { distance = 0f; return false; }
	}

	public partial class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;

		internal override bool Intersect(Vector3 origin, Vector3 direction, out float distance)
		{
			distance = 0f;
			Transform t = transform;
			Vector3 o = t.TransformPoint(Vector3.zero);
			if ((t.TransformPoint(Vector3.right) - o).sqrMagnitude < 1e-12f
				|| (t.TransformPoint(Vector3.up) - o).sqrMagnitude < 1e-12f
				|| (t.TransformPoint(Vector3.forward) - o).sqrMagnitude < 1e-12f)
				return false;
			// In the box's own space the transform is linear, so distances along the local ray
			// are the same numbers as along the world ray.
			Vector3 lo = t.InverseTransformPoint(origin);
			Vector3 ld = t.InverseTransformPoint(origin + direction) - lo;
			float tMin = float.NegativeInfinity, tMax = float.PositiveInfinity;
			if (!Slab(lo.x, ld.x, center.x, Math.Abs(size.x) * 0.5f, ref tMin, ref tMax)) return false;
			if (!Slab(lo.y, ld.y, center.y, Math.Abs(size.y) * 0.5f, ref tMin, ref tMax)) return false;
			if (!Slab(lo.z, ld.z, center.z, Math.Abs(size.z) * 0.5f, ref tMin, ref tMax)) return false;
			if (tMin < 0f || tMin > tMax) return false;
			distance = tMin;
			return true;
		}

		static bool Slab(float o, float d, float c, float half, ref float tMin, ref float tMax)
		{
			float lo = c - half, hi = c + half;
			if (Math.Abs(d) < 1e-12f) return o >= lo && o <= hi;
			float t1 = (lo - o) / d, t2 = (hi - o) / d;
			if (t1 > t2) { float s = t1; t1 = t2; t2 = s; }
			if (t1 > tMin) tMin = t1;
			if (t2 < tMax) tMax = t2;
			return tMin <= tMax;
		}
	}

	public struct Ray
	{
		internal Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
		public Vector3 origin { get; private set; }
		public Vector3 direction { get; private set; }
	}

	public struct RaycastHit
	{
		public Collider collider { get; internal set; }
		/// <summary>The hit Rigidbody's transform if the collider belongs to one, else the collider's.</summary>
		public Transform transform { get; internal set; }
	}

	public static partial class Physics
	{
		/// <summary>The nearest active, enabled collider in the scene that the ray enters within maxDistance.</summary>
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
		{
			hitInfo = default(RaycastHit);
			Vector3 d = direction.normalized;
			if (d.sqrMagnitude == 0f) return false;
			Collider best = null;
			float bestDistance = maxDistance;
			foreach (GameObject root in Engine.roots.ToArray())
				foreach (Collider c in root.GetComponentsInChildren<Collider>())
					if (c.enabled && c.Intersect(origin, d, out float dist) && dist <= bestDistance)
					{
						best = c;
						bestDistance = dist;
					}
			if (best == null) return false;
			hitInfo = new RaycastHit
			{
				collider = best,
				transform = BodyTransform(best.transform)
			};
			return true;
		}

		static Transform BodyTransform(Transform t)
		{
			for (Transform p = t; p != null; p = p.parent)
				if (p.GetComponent<Rigidbody>() != null) return p;
			return t;
		}
	}

	public partial class Camera : Behaviour
	{
		const float nearClipPlane = 0.3f;

		/// <summary>Vertical field of view in degrees.</summary>
		public float fieldOfView = 60f;

		/// <summary>The first active, enabled camera tagged "MainCamera" in the scene, or null.</summary>
		public static Camera main
		{
			get
			{
				foreach (GameObject root in Engine.roots.ToArray())
					foreach (Camera c in root.GetComponentsInChildren<Camera>())
						if (c.enabled && c.CompareTag("MainCamera")) return c;
				return null;
			}
		}

		/// <summary>
		/// The ray from the camera through a screen point (pixels, origin bottom-left), over the
		/// whole screen: it starts on the near plane and points away from the camera.
		/// </summary>
		public Ray ScreenPointToRay(Vector3 position)
		{
			float tanHalf = (float)Math.Tan(fieldOfView * Math.PI / 360.0);
			float aspect = (float)Screen.width / Screen.height;
			float x = (2f * position.x / Screen.width - 1f) * tanHalf * aspect;
			float y = (2f * position.y / Screen.height - 1f) * tanHalf;
			Vector3 local = new Vector3(x, y, 1f);
			Quaternion r = transform.rotation;
			return new Ray(transform.position + r * (local * nearClipPlane), r * local);
		}
	}

	public partial class Terrain : Behaviour
	{
		public TerrainData terrainData;

		/// <summary>The first active, enabled terrain in the scene, or null.</summary>
		public static Terrain activeTerrain
		{
			get
			{
				foreach (GameObject root in Engine.roots.ToArray())
					foreach (Terrain t in root.GetComponentsInChildren<Terrain>())
						if (t.enabled) return t;
				return null;
			}
		}

		/// <summary>
		/// The ground height under a world position, above the terrain's own height: the heightmap
		/// interpolated bilinearly over the terrain's size (edges beyond it are clamped).
		/// </summary>
		public float SampleHeight(Vector3 worldPosition)
		{
			if (terrainData == null) return 0f;
			Vector3 p = transform.position;
			Vector3 s = terrainData.size;
			float u = s.x == 0f ? 0f : Mathf.Clamp01((worldPosition.x - p.x) / s.x);
			float v = s.z == 0f ? 0f : Mathf.Clamp01((worldPosition.z - p.z) / s.z);
			return terrainData.Interpolate(u, v) * s.y;
		}
	}

	/// <summary>A square heightmap of heights from 0 to 1, spread over size (x and z) and scaled by size.y.</summary>
	public partial class TerrainData : Object
	{
		float[,] heights = new float[33, 33];

		public Vector3 size = new Vector3(1000f, 600f, 1000f);

		/// <summary>Samples per side.</summary>
		public int heightmapResolution
		{
			get { return heights.GetLength(0); }
		}

		/// <summary>Writes a block of heights [y, x] (0 to 1) with its corner at (xBase, yBase).</summary>
		public void SetHeights(int xBase, int yBase, float[,] values)
		{
			int n = heightmapResolution;
			for (int y = 0; y < values.GetLength(0); y++)
				for (int x = 0; x < values.GetLength(1); x++)
				{
					int hy = yBase + y, hx = xBase + x;
					if (hy >= 0 && hy < n && hx >= 0 && hx < n) heights[hy, hx] = values[y, x];
				}
		}

		internal float Interpolate(float u, float v)
		{
			int n = heightmapResolution - 1;
			float fx = u * n, fy = v * n;
			int x0 = Math.Min((int)fx, n - 1), y0 = Math.Min((int)fy, n - 1);
			float tx = fx - x0, ty = fy - y0;
			float a = heights[y0, x0] + (heights[y0, x0 + 1] - heights[y0, x0]) * tx;
			float b = heights[y0 + 1, x0] + (heights[y0 + 1, x0 + 1] - heights[y0 + 1, x0]) * tx;
			return a + (b - a) * ty;
		}
	}

	/// <summary>Editor-only drawing (OnDrawGizmos): the colour is kept, nothing is drawn in a player.</summary>
	public static partial class Gizmos
	{
		public static Color color = Color.white;
		public static void DrawLine(Vector3 from, Vector3 to) { }
		public static void DrawCube(Vector3 center, Vector3 size) { }
	}
}
