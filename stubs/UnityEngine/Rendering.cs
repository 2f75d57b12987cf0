// Stand-in for Unity's rendering side (Camera, renderers, Material, Shader globals, Mesh, MeshFilter, Sprite,
// RenderSettings, QualitySettings, Animator, ParticleSystem and its modules): data holders only, nothing is drawn.
// Meshes do their own sums (normals, bounds, combining); particle systems keep play state.
using System;
using System.Collections.Generic;

namespace UnityEngine.Rendering {
	public enum ShadowCastingMode { Off, On, TwoSided, ShadowsOnly }

	public enum ReflectionProbeUsage { Off, BlendProbes, BlendProbesAndSkybox, Simple }
}

namespace UnityEngine {
	public class Camera : Behaviour {
		public float orthographicSize = 5f;
		public bool orthographic = true;

		public float aspect { get { return (float)Screen.width / Screen.height; } }

		// The first active, enabled camera tagged "MainCamera"; else the first camera.
		public static Camera main {
			get {
				Camera first = null;
				foreach (GameObject go in Engine.SceneObjects) {
					foreach (Camera c in go.GetComponents<Camera>()) {
						if (c.isActiveAndEnabled && go.CompareTag("MainCamera")) return c;
						if (first == null) first = c;
					}
				}
				// When no active, enabled camera is tagged MainCamera, this gives the first camera
				// found, even an untagged or disabled one, unlike Unity, which gives null then.
				return first;
			}
		}
	}

	public class Shader : Object {
		static Dictionary<string, Color> globalColors = new Dictionary<string, Color>();

		/// <summary>
		/// Any name gives a new shader here, unlike Unity, whose Shader.Find gives null for a
		/// shader it cannot find.
		/// </summary>
		public static Shader Find(string name) { return new Shader { name = name }; }

		public static void SetGlobalColor(string name, Color color) { globalColors[name] = color; }

		public static Color GetGlobalColor(string name) {
			Color c;
			return globalColors.TryGetValue(name, out c) ? c : Color.clear;
		}

		internal static void ResetGlobals() { globalColors.Clear(); }
	}

	public class Material : Object {
		public Shader shader;
		Dictionary<string, Color> colors = new Dictionary<string, Color>();

		public Material(Shader shader) { this.shader = shader; }

		public Material(Material source) {
			shader = source.shader;
			name = source.name;
			colors = new Dictionary<string, Color>(source.colors);
		}

		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }

		public void SetColor(string propertyName, Color value) { colors[propertyName] = value; }

		public Color GetColor(string propertyName) {
			Color c;
			return colors.TryGetValue(propertyName, out c) ? c : Color.clear;
		}
	}

	public class Sprite : Object {
	}

	public class Renderer : Component {
		public bool enabled = true;
		public string sortingLayerName = "Default";
		public int sortingOrder;
		public Rendering.ShadowCastingMode shadowCastingMode = Rendering.ShadowCastingMode.On;
		public bool receiveShadows = true;
		public bool useLightProbes = true;
		public Rendering.ReflectionProbeUsage reflectionProbeUsage = Rendering.ReflectionProbeUsage.BlendProbes;
		public Material sharedMaterial;
		int materialOwnerId; // the renderer whose own copy sharedMaterial is (a clone is not that renderer)

		// As in the engine, the first read makes this renderer its own copy of the shared material.
		public Material material {
			get {
				if (materialOwnerId != GetInstanceID()) {
					sharedMaterial = sharedMaterial == null ? new Material((Shader)null) : new Material(sharedMaterial);
					materialOwnerId = GetInstanceID();
				}
				return sharedMaterial;
			}
			set {
				sharedMaterial = value;
				materialOwnerId = GetInstanceID();
			}
		}
	}

	public class MeshRenderer : Renderer {
	}

	public class SpriteRenderer : Renderer {
		public Sprite sprite;
		public Color color = Color.white;
	}

	public class LineRenderer : Renderer {
		public List<Vector3> positions = new List<Vector3>();

		public int positionCount { get { return positions.Count; } }

		public void SetPosition(int index, Vector3 position) {
			// An index past the end grows the list here, padding with zero points, unlike Unity,
			// where positionCount has to be set first and an out-of-range index is not stored.
			while (positions.Count <= index) {
				positions.Add(Vector3.zero);
			}
			positions[index] = position;
		}
	}

	public class TrailRenderer : Renderer {
	}

	public class Animator : Behaviour {
		public float speed = 1f;
	}

	public struct Bounds {
		public Vector3 center;
		public Vector3 size;

		public Bounds(Vector3 center, Vector3 size) {
			this.center = center;
			this.size = size;
		}

		public Vector3 min { get { return center - size * 0.5f; } }
		public Vector3 max { get { return center + size * 0.5f; } }
	}

	public struct CombineInstance {
		public Mesh mesh;
		public Matrix4x4 transform;
	}

	// Array properties hand out copies, as the engine does: a change shows only once assigned back.
	public class Mesh : Object {
		Vector3[] m_Vertices = new Vector3[0];
		Vector3[] m_Normals = new Vector3[0];
		Vector2[] m_Uv = new Vector2[0];
		Color[] m_Colors = new Color[0];
		int[] m_Triangles = new int[0];
		public Bounds bounds;
		public bool isDynamic;

		public Vector3[] vertices { get { return (Vector3[])m_Vertices.Clone(); } set { m_Vertices = Copy(value); } }
		public Vector3[] normals { get { return (Vector3[])m_Normals.Clone(); } set { m_Normals = Copy(value); } }
		public Vector2[] uv { get { return (Vector2[])m_Uv.Clone(); } set { m_Uv = Copy(value); } }
		public Color[] colors { get { return (Color[])m_Colors.Clone(); } set { m_Colors = Copy(value); } }
		public int[] triangles { get { return (int[])m_Triangles.Clone(); } set { m_Triangles = Copy(value); } }
		public int vertexCount { get { return m_Vertices.Length; } }

		static T[] Copy<T>(T[] a) { return a == null ? new T[0] : (T[])a.Clone(); }

		public void MarkDynamic() { isDynamic = true; }

		// The engine only reorders the data for the GPU; nothing here depends on the order.
		public void Optimize() { }

		public void Clear() {
			m_Vertices = new Vector3[0];
			m_Normals = new Vector3[0];
			m_Uv = new Vector2[0];
			m_Colors = new Color[0];
			m_Triangles = new int[0];
			bounds = new Bounds(Vector3.zero, Vector3.zero);
		}

		public void RecalculateBounds() {
			if (m_Vertices.Length == 0) {
				bounds = new Bounds(Vector3.zero, Vector3.zero);
				return;
			}
			Vector3 min = m_Vertices[0], max = m_Vertices[0];
			foreach (Vector3 v in m_Vertices) {
				min = new Vector3(Mathf.Min(min.x, v.x), Mathf.Min(min.y, v.y), Mathf.Min(min.z, v.z));
				max = new Vector3(Mathf.Max(max.x, v.x), Mathf.Max(max.y, v.y), Mathf.Max(max.z, v.z));
			}
			bounds = new Bounds((min + max) * 0.5f, max - min);
		}

		// Each vertex gets the normalised sum of the normals of the triangles that use it.
		public void RecalculateNormals() {
			Vector3[] n = new Vector3[m_Vertices.Length];
			for (int i = 0; i + 2 < m_Triangles.Length; i += 3) {
				int a = m_Triangles[i], b = m_Triangles[i + 1], c = m_Triangles[i + 2];
				Vector3 face = Vector3.Cross(m_Vertices[b] - m_Vertices[a], m_Vertices[c] - m_Vertices[a]);
				n[a] += face;
				n[b] += face;
				n[c] += face;
			}
			for (int i = 0; i < n.Length; i++) {
				n[i] = n[i].normalized;
			}
			m_Normals = n;
		}

		// Appends every mesh (moved by its matrix when useMatrices) into this one, as a single submesh.
		public void CombineMeshes(CombineInstance[] combine, bool mergeSubMeshes = true, bool useMatrices = true) {
			List<Vector3> verts = new List<Vector3>(), norms = new List<Vector3>();
			List<Vector2> uvs = new List<Vector2>();
			List<Color> cols = new List<Color>();
			List<int> tris = new List<int>();
			foreach (CombineInstance ci in combine) {
				Mesh m = ci.mesh;
				if (m == null) continue;
				int start = verts.Count;
				for (int i = 0; i < m.m_Vertices.Length; i++) {
					verts.Add(useMatrices ? ci.transform.MultiplyPoint3x4(m.m_Vertices[i]) : m.m_Vertices[i]);
					if (m.m_Normals.Length == m.m_Vertices.Length) {
						norms.Add(useMatrices ? ci.transform.MultiplyVector(m.m_Normals[i]).normalized : m.m_Normals[i]);
					}
					if (m.m_Uv.Length == m.m_Vertices.Length) uvs.Add(m.m_Uv[i]);
					if (m.m_Colors.Length == m.m_Vertices.Length) cols.Add(m.m_Colors[i]);
				}
				foreach (int t in m.m_Triangles) {
					tris.Add(start + t);
				}
			}
			m_Vertices = verts.ToArray();
			m_Normals = norms.Count == verts.Count ? norms.ToArray() : new Vector3[0];
			m_Uv = uvs.Count == verts.Count ? uvs.ToArray() : new Vector2[0];
			m_Colors = cols.Count == verts.Count ? cols.ToArray() : new Color[0];
			m_Triangles = tris.ToArray();
			RecalculateBounds();
		}
	}

	public class MeshFilter : Component {
		public Mesh sharedMesh;

		/// <summary>
		/// Reading mesh gives the shared mesh itself here, so edits reach every filter that shares
		/// it, unlike Unity, which gives this filter its own copy on first read.
		/// </summary>
		public Mesh mesh { get { return sharedMesh; } set { sharedMesh = value; } }
	}

	public static class RenderSettings {
		public static Color ambientLight;
	}

	public static class QualitySettings {
		public static int antiAliasing;
	}

	// Keeps the play state, the start values and the module settings.
	public class ParticleSystem : Component {
		public bool playOnAwake = true;
		public float startLifetime = 5f;
		public float startSpeed = 5f;
		public float time;
		int state = -1; // -1: not touched yet (playing when playOnAwake), 0 stopped, 1 playing, 2 paused
		bool emissionEnabled = true;
		MinMaxCurve emissionRate = new MinMaxCurve(10f);
		float shapeRadius = 1f;

		int State { get { return state >= 0 ? state : (playOnAwake ? 1 : 0); } }

		public bool isPlaying { get { return State == 1; } }
		public bool isStopped { get { return State == 0; } }

		public void Play() { state = 1; }
		public void Pause() { if (State == 1) state = 2; }
		public void Stop() { state = 0; }
		/// <summary>
		/// No particles are held here, so Clear removes nothing and Emit adds nothing, unlike
		/// Unity, where Clear empties the system and Emit spawns count particles at once.
		/// </summary>
		public void Clear() { }
		public void Emit(int count) { }

		// Fast-forwards to t seconds (from the start when restart) and leaves the system paused.
		public void Simulate(float t, bool withChildren = true, bool restart = true) {
			time = restart ? t : time + t;
			state = 2;
		}

		public EmissionModule emission { get { return new EmissionModule(this); } }
		public ShapeModule shape { get { return new ShapeModule(this); } }

		public struct MinMaxCurve {
			public float constantMin;
			public float constantMax;

			public MinMaxCurve(float constant) {
				constantMin = constantMax = constant;
			}

			public float constant { get { return constantMax; } set { constantMin = constantMax = value; } }

			public static implicit operator MinMaxCurve(float constant) { return new MinMaxCurve(constant); }
		}

		// A module is a view onto its system: writes through a copy change the system.
		public struct EmissionModule {
			ParticleSystem system;

			internal EmissionModule(ParticleSystem system) { this.system = system; }

			public bool enabled { get { return system.emissionEnabled; } set { system.emissionEnabled = value; } }
			public MinMaxCurve rate { get { return system.emissionRate; } set { system.emissionRate = value; } }
		}

		public struct ShapeModule {
			ParticleSystem system;

			internal ShapeModule(ParticleSystem system) { this.system = system; }

			public float radius { get { return system.shapeRadius; } set { system.shapeRadius = value; } }
		}
	}
}
