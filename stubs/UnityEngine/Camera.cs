// Stands in for the Unity engine: UnityEngine.Camera. Nothing is drawn; the projection helpers work for a perspective camera on the fixed screen.
using System;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float fieldOfView = 60f;
		public bool orthographic;
		public float nearClipPlane = 0.3f;
		public float farClipPlane = 1000f;
		public float depth;
		public int cullingMask = -1;
		public Rect rect = new Rect(0f, 0f, 1f, 1f);

		// The first enabled camera tagged MainCamera.
		public static Camera main
		{
			get { return Array.Find(allCameras, c => c.CompareTag("MainCamera")); }
		}

		// The camera that renders now: none, since nothing is rendered.
		public static Camera current
		{
			get { return null; }
		}

		public static Camera[] allCameras
		{
			get { return FindObjectsOfType<Camera>(); }
		}

		float aspect
		{
			get { return rect.width * Screen.width / (rect.height * Screen.height); }
		}

		float tanHalf
		{
			get { return (float)Math.Tan(fieldOfView * Mathf.Deg2Rad * 0.5f); }
		}

		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 p = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			float h = p.z * tanHalf;
			return new Vector3((p.x / (h * aspect) + 1f) * 0.5f, (p.y / h + 1f) * 0.5f, p.z);
		}

		public Vector3 ViewportToWorldPoint(Vector3 position)
		{
			float h = position.z * tanHalf;
			Vector3 p = new Vector3((position.x * 2f - 1f) * h * aspect, (position.y * 2f - 1f) * h, position.z);
			return transform.position + transform.rotation * p;
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 v = WorldToViewportPoint(position);
			return new Vector3((rect.x + v.x * rect.width) * Screen.width, (rect.y + v.y * rect.height) * Screen.height, v.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			return ViewportToWorldPoint(ScreenToViewport(position));
		}

		/// <summary>
		/// The ray starts at the camera's position, whereas Unity's ScreenPointToRay starts the ray
		/// on the near clip plane.
		/// </summary>
		public Ray ScreenPointToRay(Vector3 position)
		{
			Vector3 v = ScreenToViewport(position);
			v.z = 1f;
			return new Ray(transform.position, ViewportToWorldPoint(v) - transform.position);
		}

		Vector3 ScreenToViewport(Vector3 p)
		{
			return new Vector3((p.x / Screen.width - rect.x) / rect.width, (p.y / Screen.height - rect.y) / rect.height, p.z);
		}
	}
}
