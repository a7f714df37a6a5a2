// Stand-in for the Unity engine (UnityEngine): headless; not the engine itself. Shader, Material, Font, Mesh, renderers, Camera, ParticleSystem.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Shader : Object
	{
		private static readonly Dictionary<string, Shader> s_Shaders = new Dictionary<string, Shader>();

		/// <summary>Headless, every shader name is there: the same Shader object per name.</summary>
		public static Shader Find(string name)
		{
			Shader shader;
			if (!s_Shaders.TryGetValue(name, out shader) || shader == null)
			{
				shader = new Shader();
				shader.name = name;
				s_Shaders[name] = shader;
			}
			return shader;
		}
	}

	public class Material : Object
	{
		public Material(Shader shader) { this.shader = shader; }

		public Material(Material source)
		{
			name = source.name;
			shader = source.shader;
			mainTexture = source.mainTexture;
		}

		public Shader shader { get; set; }
		public Texture mainTexture { get; set; }
	}

	public enum FontStyle
	{
		Normal = 0,
		Bold = 1,
		Italic = 2,
		BoldAndItalic = 3,
	}

	public struct CharacterInfo
	{
		public int advance { get; set; }
		public int minX { get; set; }
		public int maxX { get; set; }
		public int minY { get; set; }
		public int maxY { get; set; }
		public Vector2 uvBottomLeft { get; set; }
		public Vector2 uvBottomRight { get; set; }
		public Vector2 uvTopLeft { get; set; }
		public Vector2 uvTopRight { get; set; }
	}

	/// <summary>
	/// A headless dynamic font: there are no glyph shapes here, so each printable character that is requested gets a
	/// square glyph of the requested size (advance = size) at the texture's origin. Control characters are never in it.
	/// </summary>
	public sealed class Font : Object
	{
		private readonly HashSet<string> m_InTexture = new HashSet<string>();

#pragma warning disable 0067 // nothing here ever rebuilds a font texture, so it is never raised
		public static event Action<Font> textureRebuilt;
#pragma warning restore 0067

		public Material material { get; set; }

		public void RequestCharactersInTexture(string characters, int size = 0, FontStyle style = FontStyle.Normal)
		{
			foreach (char ch in characters)
			{
				if (!char.IsControl(ch)) m_InTexture.Add(Key(ch, size, style));
			}
		}

		public bool GetCharacterInfo(char ch, out CharacterInfo info, int size = 0, FontStyle style = FontStyle.Normal)
		{
			info = new CharacterInfo();
			if (!m_InTexture.Contains(Key(ch, size, style))) return false;
			info.advance = size;
			info.minX = 0;
			info.maxX = size;
			info.minY = 0;
			info.maxY = size;
			return true;
		}

		private static string Key(char ch, int size, FontStyle style) { return ch + "/" + size + "/" + (int)style; }
	}

	public sealed class Mesh : Object
	{
		private List<int[]> m_SubMeshes = new List<int[]> { new int[0] };

		public Vector3[] vertices { get; set; } = new Vector3[0];
		public Vector2[] uv { get; set; } = new Vector2[0];
		public Vector2[] uv2 { get; set; } = new Vector2[0];
		public Color[] colors { get; set; } = new Color[0];

		/// <summary>All submeshes' triangles; setting it leaves one submesh with these.</summary>
		public int[] triangles
		{
			get
			{
				List<int> all = new List<int>();
				foreach (int[] t in m_SubMeshes) all.AddRange(t);
				return all.ToArray();
			}
			set { m_SubMeshes = new List<int[]> { value }; }
		}

		public int subMeshCount
		{
			get { return m_SubMeshes.Count; }
			set
			{
				while (m_SubMeshes.Count < value) m_SubMeshes.Add(new int[0]);
				if (value >= 0 && m_SubMeshes.Count > value) m_SubMeshes.RemoveRange(value, m_SubMeshes.Count - value);
			}
		}

		public void SetTriangles(int[] triangles, int submesh)
		{
			if (submesh < 0 || submesh >= m_SubMeshes.Count)
			{
				Debug.LogError("Failed setting triangles. Submesh index is out of bounds.");
				return;
			}
			m_SubMeshes[submesh] = triangles;
		}

		public void Clear()
		{
			vertices = new Vector3[0];
			uv = new Vector2[0];
			uv2 = new Vector2[0];
			colors = new Color[0];
			for (int i = 0; i < m_SubMeshes.Count; i++) m_SubMeshes[i] = new int[0];
		}
	}

	public sealed class MeshFilter : Component
	{
		public Mesh sharedMesh { get; set; }
		public Mesh mesh { get { return sharedMesh; } set { sharedMesh = value; } }
	}

	public class Renderer : Component
	{
		private Material[] m_Materials = new Material[0];
		private bool m_Instanced;

		public Material[] sharedMaterials
		{
			get { return (Material[])m_Materials.Clone(); }
			set { m_Materials = value == null ? new Material[0] : (Material[])value.Clone(); m_Instanced = false; }
		}

		/// <summary>As in Unity: the first material, copied for this renderer on first read ("&lt;name&gt; (Instance)").</summary>
		public Material material
		{
			get
			{
				if (m_Materials.Length == 0 || m_Materials[0] == null) return null;
				if (!m_Instanced)
				{
					Material copy = new Material(m_Materials[0]);
					copy.name = m_Materials[0].name + " (Instance)";
					m_Materials[0] = copy;
					m_Instanced = true;
				}
				return m_Materials[0];
			}
			set
			{
				if (m_Materials.Length == 0) m_Materials = new Material[1];
				m_Materials[0] = value;
				m_Instanced = true;
			}
		}

		public int sortingOrder { get; set; }
		public string sortingLayerName { get; set; } = "Default";
	}

	public class MeshRenderer : Renderer
	{
	}

	/// <summary>
	/// Headless: no screen. Projection is orthographic with Unity's default orthographicSize (5) onto a 1024x768 view,
	/// centred on the camera's position.
	/// </summary>
	public sealed class Camera : Behaviour
	{
		private const float OrthographicSize = 5f;
		private const float PixelWidth = 1024f;
		private const float PixelHeight = 768f;

		/// <summary>The first enabled Camera on an active object tagged "MainCamera", else null.</summary>
		public static Camera main
		{
			get
			{
				foreach (GameObject go in GameObject.FindGameObjectsWithTag("MainCamera"))
				{
					Camera cam = go.GetComponent<Camera>();
					if (cam != null && cam.enabled) return cam;
				}
				return null;
			}
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 cam = transform.position;
			float pixelsPerUnit = PixelHeight / (2f * OrthographicSize);
			return new Vector3((position.x - cam.x) * pixelsPerUnit + PixelWidth / 2f,
				(position.y - cam.y) * pixelsPerUnit + PixelHeight / 2f,
				position.z - cam.z);
		}
	}

	public sealed class ParticleSystem : Component
	{
		public bool enableEmission { get; set; } = true;
	}
}
