using UnityEngine;

[ExecuteInEditMode]
public class TestCameraShader : MonoBehaviour {
	public float intensity;
	Material material;

	// Creates a private material used to the effect
	void Awake ()
	{
		// The shader is looked up by name at runtime, so it must ship in the build.
		material = new Material( Shader.Find("Test/TestCameraShader") );
	}

	// Destroys the private material with the component
	void OnDestroy ()
	{
		DestroyImmediate (material);
	}

	// Postprocess the image
	void OnRenderImage (RenderTexture source, RenderTexture destination)
	{
		Graphics.Blit (source, destination, material);
	}
}
