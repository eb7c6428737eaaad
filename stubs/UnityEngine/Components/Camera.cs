// Stand-in for Unity's Camera (UnityEngine): holds its settings and projects points with a plain perspective model.
namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float fieldOfView { get; set; } = 60;
		public float nearClipPlane { get; set; } = 0.3f;
		public float farClipPlane { get; set; } = 1000;

		public float aspect => Screen.height > 0 ? (float)Screen.width / Screen.height : 1;

		// Half the view's height and width at distance 1.
		Vector2 Half { get { float h = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad); return new Vector2(h * aspect, h); } }

		public Vector3 WorldToViewportPoint(Vector3 p)
		{
			Vector3 c = Quaternion.Inverse(transform.rotation) * (p - transform.position);
			Vector2 h = Half;
			float s = c.z != 0 ? c.z : 1e-6f;
			return new Vector3(0.5f + c.x / (s * h.x) * 0.5f, 0.5f + c.y / (s * h.y) * 0.5f, c.z);
		}
	}
}
