// Stand-in for UnityEngine (Unity 4): Renderer, MeshRenderer, SkinnedMeshRenderer, Material, Shader, Texture. Nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>material and materials hand out the renderer's own copies of the materials it was given (made on first
	/// read, as Unity does); setting them assigns the given materials.</summary>
	public class Renderer : Component
	{
		Material[] mats = new Material[0];

		public bool enabled { get; set; } = true;

		/// <summary>Enabled, on an active object, and its position in front of the main camera and on its viewport.</summary>
		public bool isVisible
		{
			get {
				Camera cam = Camera.main;
				if (!enabled || !gameObject.activeInHierarchy || !cam) return false;
				Vector3 s = cam.WorldToScreenPoint(transform.position);
				Rect r = cam.rect;
				return s.z > 0.0f && s.x >= r.x * Screen.width && s.x <= r.xMax * Screen.width && s.y >= r.y * Screen.height && s.y <= r.yMax * Screen.height;
			}
		}

		/// <summary>The first material (one is made if there is none).</summary>
		public Material material
		{
			get {
				if (mats.Length == 0) mats = new Material[] { null };
				return Own(0);
			}
			set {
				if (mats.Length == 0) mats = new Material[1];
				mats[0] = value;
			}
		}

		/// <summary>A new array of the renderer's own materials.</summary>
		public Material[] materials
		{
			get {
				for (int i = 0; i < mats.Length; i++) Own(i);
				return (Material[]) mats.Clone();
			}
			set { mats = value != null ? (Material[]) value.Clone() : new Material[0]; }
		}

		Material Own(int i)
		{
			if (!mats[i] || mats[i].owner != this) {
				Material copy = mats[i] ? mats[i].Copy() : new Material();
				copy.owner = this;
				mats[i] = copy;
			}
			return mats[i];
		}
	}

	public class MeshRenderer : Renderer { }

	public class SkinnedMeshRenderer : Renderer { }

	public class Material : Object
	{
		internal Renderer owner;
		readonly Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>(), scales = new Dictionary<string, Vector2>();

		public Color color { get; set; } = Color.white;
		public Shader shader { get; set; }

		public void SetTextureOffset(string propertyName, Vector2 offset) { offsets[propertyName] = offset; }
		public void SetTextureScale(string propertyName, Vector2 scale) { scales[propertyName] = scale; }

		/// <summary>Copies the colour and texture offsets and scales (not the shader).</summary>
		public void CopyPropertiesFromMaterial(Material mat)
		{
			color = mat.color;
			foreach (KeyValuePair<string, Vector2> p in mat.offsets) offsets[p.Key] = p.Value;
			foreach (KeyValuePair<string, Vector2> p in mat.scales) scales[p.Key] = p.Value;
		}

		/// <summary>An instance of this material, named as Unity names them.</summary>
		internal Material Copy()
		{
			Material m = new Material { shader = shader, name = name + " (Instance)" };
			m.CopyPropertiesFromMaterial(this);
			return m;
		}
	}

	public class Shader : Object { }

	public class Texture : Object { }
}
