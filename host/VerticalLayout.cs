// What a vertical layout group does, for the host's scenes: the active children (each with a RectTransform)
// stacked from the top of this RectTransform down, which grows to hold them.
using UnityEngine;

namespace Host
{
	public class VerticalLayout : MonoBehaviour
	{
		void LateUpdate()
		{
			float y = 0f;
			foreach (Transform child in transform)
			{
				RectTransform rect = child.GetComponent<RectTransform>();
				if (rect == null || !child.gameObject.activeSelf) continue;
				rect.anchoredPosition = new Vector2(0f, -(y + rect.sizeDelta.y * 0.5f));
				y += rect.sizeDelta.y;
			}
			RectTransform self = GetComponent<RectTransform>();
			self.sizeDelta = new Vector2(self.sizeDelta.x, y);
		}
	}
}
