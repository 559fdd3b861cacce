// Stand-in for UnityEngine.Material: a shader and the properties set on it (colours, floats, textures),
// held by name; HasProperty is true for a property that has been set.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Material : Object
	{
		Dictionary<string, object> _Props = new Dictionary<string, object>();

		public Material(Shader shader) { this.shader = shader; }

		public Shader shader { get; set; }
		public int renderQueue { get; set; } = -1;

		public bool HasProperty(string name) { return _Props.ContainsKey(name); }
		public void SetColor(string name, Color value) { _Props[name] = value; }
		public Color GetColor(string name) { return _Props.TryGetValue(name, out object v) && v is Color c ? c : Color.white; }
		public void SetFloat(string name, float value) { _Props[name] = value; }
		public float GetFloat(string name) { return _Props.TryGetValue(name, out object v) && v is float f ? f : 0f; }
		public void SetTexture(string name, Texture value) { _Props[name] = value; }
		public Texture GetTexture(string name) { return _Props.TryGetValue(name, out object v) ? v as Texture : null; }
	}
}
