// Stand-in for UnityEngine.RectTransform: a UI element's size (sizeDelta, rect centred on the pivot) and
// anchored position, which is the x and y of the object's local position. It sits beside the object's
// Transform, so its place in the hierarchy and its position are the object's Transform's.
namespace UnityEngine
{
	public class RectTransform : Transform
	{
		public Vector2 sizeDelta { get; set; }
		public Rect rect { get { return new Rect(-sizeDelta.x * 0.5f, -sizeDelta.y * 0.5f, sizeDelta.x, sizeDelta.y); } }
		public Vector2 anchoredPosition
		{
			get { return localPosition; }
			set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
		}

		public new Transform parent { get { return gameObject.transform.parent; } set { gameObject.transform.parent = value; } }
		public new Vector3 position { get { return gameObject.transform.position; } set { gameObject.transform.position = value; } }
		public new Vector3 localPosition { get { return gameObject.transform.localPosition; } set { gameObject.transform.localPosition = value; } }
		public new Vector3 localScale { get { return gameObject.transform.localScale; } set { gameObject.transform.localScale = value; } }
		public new void SetParent(Transform p) { gameObject.transform.SetParent(p); }
		public new void SetParent(Transform p, bool worldPositionStays) { gameObject.transform.SetParent(p, worldPositionStays); }
	}
}
