// Stand-in for UnityEngine (Unity 4): Camera (projection from its transform and the screen size; renders nothing), TransparencySortMode.
namespace UnityEngine
{
	/// <summary>View space is OpenGL's (looking down -z); the projection is Perspective(fieldOfView, aspect, near, far),
	/// or Ortho(+-orthographicSize * aspect, +-orthographicSize) when orthographic, unless projectionMatrix was set.
	/// Screen points are pixels of the camera's rect on the screen, with z the distance along the camera's forward.</summary>
	public class Camera : Behaviour
	{
		float? aspectValue;
		Matrix4x4? customProjection;

		public float fieldOfView { get; set; } = 60.0f;
		public float nearClipPlane { get; set; } = 0.3f;
		public float farClipPlane { get; set; } = 1000.0f;
		public bool orthographic { get; set; }
		public float orthographicSize { get; set; } = 5.0f;
		public int cullingMask { get; set; } = -1;
		public TransparencySortMode transparencySortMode { get; set; }
		/// <summary>The viewport on the screen, normalized (0..1).</summary>
		public Rect rect { get; set; } = new Rect(0.0f, 0.0f, 1.0f, 1.0f);

		float pixelWidth { get { return rect.width * Screen.width; } }
		float pixelHeight { get { return rect.height * Screen.height; } }

		/// <summary>Width over height of the camera's pixel rect, unless set.</summary>
		public float aspect
		{
			get { return aspectValue ?? (pixelHeight > 0.0f ? pixelWidth / pixelHeight : 1.0f); }
			set { aspectValue = value; }
		}

		public Matrix4x4 projectionMatrix
		{
			get {
				if (customProjection.HasValue) return customProjection.Value;
				if (!orthographic) return Matrix4x4.Perspective(fieldOfView, aspect, nearClipPlane, farClipPlane);
				float h = orthographicSize, w = h * aspect;
				return Matrix4x4.Ortho(-w, w, -h, h, nearClipPlane, farClipPlane);
			}
			set { customProjection = value; }
		}

		public void ResetProjectionMatrix() { customProjection = null; }

		/// <summary>The first enabled camera tagged MainCamera on an active object.</summary>
		public static Camera main
		{
			get {
				foreach (Camera c in FindObjectsOfType(typeof(Camera)))
					if (c.enabled && c.gameObject.activeInHierarchy && c.CompareTag("MainCamera")) return c;
				return null;
			}
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Transform t = transform;
			Vector3 v = Quaternion.Inverse(t.rotation) * (position - t.position);
			Matrix4x4 p = projectionMatrix;
			// Clip space of the view-space point (v.x, v.y, -v.z, 1).
			float x = p.m00 * v.x + p.m01 * v.y - p.m02 * v.z + p.m03;
			float y = p.m10 * v.x + p.m11 * v.y - p.m12 * v.z + p.m13;
			float w = p.m30 * v.x + p.m31 * v.y - p.m32 * v.z + p.m33;
			return new Vector3(rect.x * Screen.width + (x / w + 1.0f) * 0.5f * pixelWidth, rect.y * Screen.height + (y / w + 1.0f) * 0.5f * pixelHeight, v.z);
		}

		/// <summary>The world point at screen pixel (x, y) that lies position.z in front of the camera.</summary>
		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			float nx = (position.x - rect.x * Screen.width) / pixelWidth * 2.0f - 1.0f;
			float ny = (position.y - rect.y * Screen.height) / pixelHeight * 2.0f - 1.0f;
			float ez = -position.z;
			Matrix4x4 p = projectionMatrix;
			// Solve x_clip / w_clip = nx and y_clip / w_clip = ny for the view-space x and y at depth ez.
			float a1 = p.m00 - nx * p.m30, b1 = p.m01 - nx * p.m31, c1 = nx * (p.m32 * ez + p.m33) - (p.m02 * ez + p.m03);
			float a2 = p.m10 - ny * p.m30, b2 = p.m11 - ny * p.m31, c2 = ny * (p.m32 * ez + p.m33) - (p.m12 * ez + p.m13);
			float det = a1 * b2 - a2 * b1;
			Vector3 local = new Vector3((c1 * b2 - c2 * b1) / det, (a1 * c2 - a2 * c1) / det, position.z);
			return transform.position + transform.rotation * local;
		}

		/// <summary>From the near plane through the screen pixel (x, y).</summary>
		public Ray ScreenPointToRay(Vector3 position)
		{
			Vector3 near = ScreenToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
			Vector3 far = ScreenToWorldPoint(new Vector3(position.x, position.y, nearClipPlane + 1.0f));
			return new Ray(near, far - near);
		}
	}

	public enum TransparencySortMode { Default = 0, Orthographic = 2 }
}
