// Stand-in for the Unity engine (UnityEngine): looks and sound as data only. Nothing is drawn or
// played; renderers, meshes, materials, cameras and audio sources hold their values.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Renderer : Component
	{
		public bool enabled = true;
		Material shared;
		[System.NonSerialized] bool ownMaterial;

		public Material sharedMaterial
		{
			get { return shared; }
			set { shared = value; ownMaterial = false; }
		}

		// A copy made for this renderer on first use, as in the engine.
		public Material material
		{
			get
			{
				if (!ownMaterial && shared != null) shared = new Material(shared);
				ownMaterial = true;
				return shared;
			}
			set { shared = value; ownMaterial = true; }
		}

		public Bounds bounds
		{
			get
			{
				MeshFilter mf = GetComponent<MeshFilter>();
				if (mf == null || mf.sharedMesh == null) return new Bounds(transform.position, Vector3.zero);
				Bounds b = mf.sharedMesh.bounds;
				Vector3 s = transform.lossyScale;
				// Only the center goes through the transform; the size is scaled but not rotated,
				// unlike Unity, whose world bounds enclose the rotated mesh box.
				return new Bounds(transform.TransformPoint(b.center), new Vector3(Mathf.Abs(b.size.x * s.x), Mathf.Abs(b.size.y * s.y), Mathf.Abs(b.size.z * s.z)));
			}
		}

		internal override void OnCloned()
		{
			ownMaterial = false;
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	public class MeshFilter : Component
	{
		Mesh shared;
		[System.NonSerialized] bool ownMesh;

		public Mesh sharedMesh
		{
			get { return shared; }
			set { shared = value; ownMesh = false; }
		}

		// A copy made for this filter on first use, as in the engine.
		public Mesh mesh
		{
			get
			{
				if (!ownMesh && shared != null) shared = shared.Copy();
				ownMesh = true;
				return shared;
			}
			set { shared = value; ownMesh = true; }
		}

		internal override void OnCloned()
		{
			ownMesh = false;
		}
	}

	public class Mesh : Object
	{
		Vector3[] verts = new Vector3[0];
		Color32[] cols = new Color32[0];

		public Bounds bounds;

		public Vector3[] vertices
		{
			get { return (Vector3[])verts.Clone(); }
			set
			{
				verts = (Vector3[])value.Clone();
				RecalculateBounds();
			}
		}

		public Color32[] colors32
		{
			get { return (Color32[])cols.Clone(); }
			set { cols = (Color32[])value.Clone(); }
		}

		public void RecalculateBounds()
		{
			if (verts.Length == 0)
			{
				bounds = new Bounds(Vector3.zero, Vector3.zero);
				return;
			}
			Bounds b = new Bounds(verts[0], Vector3.zero);
			foreach (Vector3 v in verts) b.Encapsulate(v);
			bounds = b;
		}

		internal Mesh Copy()
		{
			Mesh m = new Mesh();
			m.name = name;
			m.verts = (Vector3[])verts.Clone();
			m.cols = (Color32[])cols.Clone();
			m.bounds = bounds;
			return m;
		}
	}

	public class Shader : Object
	{
	}

	public class Material : Object
	{
		readonly Dictionary<string, float> floats = new Dictionary<string, float>();
		readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
		readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
		readonly Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();

		public Shader shader;

		public Material(Shader shader)
		{
			this.shader = shader;
		}

		public Material(Material source)
		{
			name = source.name;
			shader = source.shader;
			floats = new Dictionary<string, float>(source.floats);
			colors = new Dictionary<string, Color>(source.colors);
			textures = new Dictionary<string, Texture>(source.textures);
			offsets = new Dictionary<string, Vector2>(source.offsets);
		}

		public void SetFloat(string propertyName, float value)
		{
			floats[propertyName] = value;
		}

		public float GetFloat(string propertyName)
		{
			float v;
			return floats.TryGetValue(propertyName, out v) ? v : 0f;
		}

		public void SetColor(string propertyName, Color value)
		{
			colors[propertyName] = value;
		}

		public Color GetColor(string propertyName)
		{
			Color v;
			return colors.TryGetValue(propertyName, out v) ? v : Color.clear;
		}

		public void SetTexture(string propertyName, Texture value)
		{
			textures[propertyName] = value;
		}

		public Texture GetTexture(string propertyName)
		{
			Texture v;
			return textures.TryGetValue(propertyName, out v) ? v : null;
		}

		public void SetTextureOffset(string propertyName, Vector2 offset)
		{
			offsets[propertyName] = offset;
		}

		public Vector2 GetTextureOffset(string propertyName)
		{
			Vector2 v;
			return offsets.TryGetValue(propertyName, out v) ? v : Vector2.zero;
		}
	}

	public class Texture : Object
	{
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height)
		{
		}
	}

	public class RenderTexture : Texture
	{
		public RenderTexture(int width, int height, int depth)
		{
		}
	}

	public class Cubemap : Texture
	{
	}

	public static class Graphics
	{
		// The material the last image went through, for the host to read.
		public static Material LastMaterial;

		public static void Blit(Texture source, RenderTexture dest, Material mat)
		{
			// Only records the material; nothing is rendered into dest, unlike Unity.
			LastMaterial = mat;
		}
	}

	public class Camera : Behaviour
	{
		public float fieldOfView = 60f;
		public float nearClipPlane = 0.3f;
		public int cullingMask = -1;

		public float aspect
		{
			get { return (float)Screen.width / Screen.height; }
		}

		// The active camera tagged "MainCamera".
		public static Camera main
		{
			get
			{
				foreach (Camera c in allCameras)
				{
					if (c.gameObject.tag == "MainCamera") return c;
				}
				return null;
			}
		}

		public static Camera[] allCameras
		{
			get
			{
				List<Camera> list = new List<Camera>();
				foreach (GameObject go in Engine.SceneObjects())
				{
					Camera c = go.GetComponent<Camera>();
					if (c != null && c.enabled && go.activeInHierarchy) list.Add(c);
				}
				return list.ToArray();
			}
		}

		// Screen pixels to a plane in front of the camera, one unit high, depth z.
		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			// Ignores fieldOfView and nearClipPlane: x spans plus or minus aspect and y plus or
			// minus 1 at every depth, unlike Unity, which projects through the camera's frustum.
			float x = (position.x / Screen.width * 2f - 1f) * aspect;
			float y = position.y / Screen.height * 2f - 1f;
			return transform.position + transform.rotation * new Vector3(x, y, position.z);
		}
	}

	public class Skybox : Behaviour
	{
		public Material material;
	}

	public class TextMesh : Component
	{
		public string text = "";
	}

	public class ParticleEmitter : Component
	{
		public bool emit = true;
	}

	public class AudioSource : Behaviour
	{
		public bool isPlaying { get; private set; }

		public void Play()
		{
			// Stays true until Stop is called, unlike Unity, where it turns false when the clip
			// ends.
			isPlaying = true;
		}

		public void Stop()
		{
			isPlaying = false;
		}
	}
}
