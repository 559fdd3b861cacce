// Stand-in for UnityEngine.CanvasRenderer: the alpha a UI Graphic is drawn with (nothing is drawn).
namespace UnityEngine
{
	public class CanvasRenderer : Component
	{
		float _Alpha = 1f;

		public void SetAlpha(float alpha) { _Alpha = alpha; }
		public float GetAlpha() { return _Alpha; }
	}
}
