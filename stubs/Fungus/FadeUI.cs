// Stand-in for Fungus's FadeUI: fades the alpha of the UI Graphics in its target objects to targetAlpha
// over duration seconds; continues when done (or at once when not waitUntilFinished).
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Fungus
{
	[CommandInfo("UI", "Fade UI", "Fades a UI object")]
	[AddComponentMenu("")]
	public class FadeUI : Command
	{
		public List<GameObject> targetObjects = new List<GameObject>();
		public FloatData duration = new FloatData(1f);
		public float targetAlpha;
		public bool waitUntilFinished = true;

		public override void OnEnter()
		{
			List<Graphic> graphics = new List<Graphic>();
			foreach (GameObject go in targetObjects)
			{
				if (go != null) graphics.AddRange(go.GetComponentsInChildren<Graphic>(true));
			}
			if (duration.Value <= 0f || graphics.Count == 0 || !gameObject.activeInHierarchy)
			{
				foreach (Graphic g in graphics) SetAlpha(g, targetAlpha);
				Continue();
				return;
			}
			StartCoroutine(Fade(graphics, duration.Value));
			if (!waitUntilFinished) Continue();
		}

		IEnumerator Fade(List<Graphic> graphics, float time)
		{
			float[] from = new float[graphics.Count];
			for (int i = 0; i < graphics.Count; ++i) from[i] = graphics[i].color.a;
			// This stub fades linearly by lerping each frame, unlike Fungus, whose FadeUI tweens
			// through LeanTween with a selectable ease type.
			for (float t = 0f; t < time; t += Time.deltaTime)
			{
				for (int i = 0; i < graphics.Count; ++i)
				{
					if (graphics[i] != null) SetAlpha(graphics[i], Mathf.Lerp(from[i], targetAlpha, t / time));
				}
				yield return null;
			}
			foreach (Graphic g in graphics)
			{
				if (g != null) SetAlpha(g, targetAlpha);
			}
			if (waitUntilFinished) Continue();
		}

		static void SetAlpha(Graphic g, float alpha)
		{
			Color c = g.color;
			c.a = alpha;
			g.color = c;
		}

		public override string GetSummary() { return targetObjects.Count + " object(s) => alpha " + targetAlpha + " in " + duration.Value + "s"; }
	}
}
