// Stand-in for UnityEngine.Camera: holds its values; nothing is drawn. Camera.main is the first enabled
// camera on an active object tagged "MainCamera".
// The plain projection (host: to put the mouse over an object, set Input.mousePosition to
// Camera.main.WorldToScreenPoint(thatObject.transform.position)): the camera looks along +z from its
// position, rotation ignored. A screen point (sx, sy) is the world point
//   x = camera.x + (sx - Screen.width / 2) * k,  y = camera.y + (sy - Screen.height / 2) * k
// with k = 1/100 world unit per pixel, or k = 2 * orthographicSize / Screen.height when orthographic.
// ScreenPointToRay casts from that point at the camera's z along +z; WorldToScreenPoint is the
// inverse (its z is the distance along +z from the camera); a viewport point is a screen point divided
// by the screen's size.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public const float PerspectiveUnitsPerPixel = 0.01f;
		static List<Camera> sAll = new List<Camera>();

		public Camera() { sAll.Add(this); }

		public static Camera main
		{
			get
			{
				sAll.RemoveAll(c => c._Destroyed);
				return sAll.Find(c => c.isActiveAndEnabled && c.CompareTag("MainCamera"));
			}
		}

		public float fieldOfView { get; set; } = 60f;
		public bool orthographic { get; set; }
		public float orthographicSize { get; set; } = 5f;
		public float farClipPlane { get; set; } = 1000f;
		public Color backgroundColor { get; set; } = new Color(0.19f, 0.3f, 0.47f, 0f);
		public float aspect { get { return _Aspect > 0f ? _Aspect : (float)Screen.width / Screen.height; } set { _Aspect = value; } }
		float _Aspect;

		float UnitsPerPixel { get { return orthographic ? 2f * orthographicSize / Screen.height : PerspectiveUnitsPerPixel; } }

		public Ray ScreenPointToRay(Vector3 position) { Vector3 p = ScreenToWorldPoint(new Vector3(position.x, position.y, 0f)); return new Ray(p, Vector3.forward); }
		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			Vector3 c = transform.position;
			float k = UnitsPerPixel;
			return new Vector3(c.x + (position.x - Screen.width / 2f) * k, c.y + (position.y - Screen.height / 2f) * k, c.z + position.z);
		}
		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 c = transform.position;
			float k = UnitsPerPixel;
			return new Vector3((position.x - c.x) / k + Screen.width / 2f, (position.y - c.y) / k + Screen.height / 2f, position.z - c.z);
		}
		public Vector3 WorldToViewportPoint(Vector3 position) { Vector3 s = WorldToScreenPoint(position); return new Vector3(s.x / Screen.width, s.y / Screen.height, s.z); }
	}
}
