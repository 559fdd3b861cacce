using UnityEngine;

namespace K
{
	public class KReplaceShaders : MonoBehaviour
	{
		public float			_ReplaceInterval = 0.0f;
		public Material			_Replacement = null;

		void Start()
		{
			if (_ReplaceInterval > 0.0f)
			{
				// With an interval above zero, the replacement repeats every _ReplaceInterval
				// seconds, starting at once. Otherwise it runs once.
				InvokeRepeating("DoReplace", 0.0f, _ReplaceInterval);
			}
			else
			{
				DoReplace();
			}
		}
		
		private void DoReplace()
		{
			string _Debug = string.Empty;
			// Covers every active renderer in the scene, not only this object's.
			Renderer[] _Renderers = FindObjectsOfType<Renderer>();
			
			foreach(Renderer _R in _Renderers)
			{
				if (_R.gameObject == null || !_R.gameObject.activeInHierarchy)
				{
					continue;
				}

				if (_R.material == null)
				{
					continue;
				}
				
				_Debug += "> Replacing Material for " + _R.gameObject.name  + "\n";
				// Each renderer gets its own copy of _Replacement, taking the old color and main
				// texture where the old material has them. The old material is destroyed.
				Material _OldMat = _R.material;
				Material _NewMat = GameObject.Instantiate(_Replacement);
				if (_R.material.HasProperty("Main Color"))
				{
					_NewMat.SetColor("Main Color", _R.material.GetColor("Main Color"));
				}
				
				if (_R.material.HasProperty("_Color"))
				{
					_NewMat.SetColor("_Color", _R.material.GetColor("_Color"));
				}
				
				if (_R.material.HasProperty("_MainTex"))
				{
					_NewMat.SetTexture("_MainTex", _R.material.GetTexture("_MainTex"));
				}
				if (_R.materials.Length > 0)
				{
					_R.materials[0] = _NewMat;
				}
				_R.material = _NewMat;
				_R.material.shader = _R.material.shader;
				Destroy(_OldMat);
			}
			Log.Error(_Debug);
		}

		// Update is called once per frame
		void Update()
		{
			if (_ReplaceInterval != 0.0f)
			{
			}
		}
	}
}
