// Stand-in for Unity's Camera (UnityEngine): holds its settings and projects points with a plain perspective or orthographic model.
using System.Linq;

namespace UnityEngine
{
	public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3, Nothing = 4 }

	public class Camera : Behaviour
	{
		public float fieldOfView { get; set; } = 60;
		public float nearClipPlane { get; set; } = 0.3f;
		public float farClipPlane { get; set; } = 1000;
		public bool orthographic { get; set; }
		public float orthographicSize { get; set; } = 5;
		public float depth { get; set; }
		public int cullingMask { get; set; } = -1;
		public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
		public Color backgroundColor { get; set; } = new Color(0.19f, 0.3f, 0.47f, 0);
		public Rect rect { get; set; } = new Rect(0, 0, 1, 1);
		public RenderTexture targetTexture { get; set; }
		float? _aspect;

		public static Camera main => allCameras.FirstOrDefault(c => c.CompareTag("MainCamera"));
		public static Camera[] allCameras => FindObjectsOfType<Camera>().Where(c => c.isActiveAndEnabled).OrderBy(c => c.depth).ToArray();
		public static int allCamerasCount => allCameras.Length;

		public int pixelWidth => (int)(TargetWidth * rect.width);
		public int pixelHeight => (int)(TargetHeight * rect.height);
		public Rect pixelRect => new Rect(rect.x * TargetWidth, rect.y * TargetHeight, pixelWidth, pixelHeight);
		float TargetWidth => targetTexture != null ? targetTexture.width : Screen.width;
		float TargetHeight => targetTexture != null ? targetTexture.height : Screen.height;
		public float aspect { get { return _aspect ?? (pixelHeight > 0 ? (float)pixelWidth / pixelHeight : 1); } set { _aspect = value; } }
		public void ResetAspect() { _aspect = null; }

		// Half the view's height and width at distance 1 (perspective) or in world units (orthographic).
		Vector2 Half { get { float h = orthographic ? orthographicSize : Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad); return new Vector2(h * aspect, h); } }

		public Vector3 WorldToViewportPoint(Vector3 p)
		{
			Vector3 c = Quaternion.Inverse(transform.rotation) * (p - transform.position);
			Vector2 h = Half;
			float s = orthographic ? 1 : (c.z != 0 ? c.z : 1e-6f);
			return new Vector3(0.5f + c.x / (s * h.x) * 0.5f, 0.5f + c.y / (s * h.y) * 0.5f, c.z);
		}
		public Vector3 ViewportToWorldPoint(Vector3 v)
		{
			Vector2 h = Half;
			float s = orthographic ? 1 : v.z;
			Vector3 c = new Vector3((v.x - 0.5f) * 2 * h.x * s, (v.y - 0.5f) * 2 * h.y * s, v.z);
			return transform.position + transform.rotation * c;
		}
		public Vector3 WorldToScreenPoint(Vector3 p) { return ViewportToScreenPoint(WorldToViewportPoint(p)); }
		public Vector3 ScreenToWorldPoint(Vector3 p) { return ViewportToWorldPoint(ScreenToViewportPoint(p)); }
		public Vector3 ViewportToScreenPoint(Vector3 v) { Rect r = pixelRect; return new Vector3(r.x + v.x * r.width, r.y + v.y * r.height, v.z); }
		public Vector3 ScreenToViewportPoint(Vector3 p) { Rect r = pixelRect; return new Vector3(r.width > 0 ? (p.x - r.x) / r.width : 0, r.height > 0 ? (p.y - r.y) / r.height : 0, p.z); }
		public Ray ViewportPointToRay(Vector3 v)
		{
			if (orthographic) return new Ray(ViewportToWorldPoint(new Vector3(v.x, v.y, nearClipPlane)), transform.forward);
			return new Ray(transform.position, ViewportToWorldPoint(new Vector3(v.x, v.y, 1)) - transform.position);
		}
		public Ray ScreenPointToRay(Vector3 p) { return ViewportPointToRay(ScreenToViewportPoint(p)); }
	}
}
