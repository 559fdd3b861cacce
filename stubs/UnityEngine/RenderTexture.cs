// Stand-in for UnityEngine.RenderTexture: a blank render target of a size.
namespace UnityEngine
{
	public class RenderTexture : Texture
	{
		public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; }
	}
}
