/*
 * In Awake, picks a random mesh and a random material and applies them to a target object, either
 * _GameObject or, when that is null, this object. The mesh goes to its MeshFilter and
 * SkinnedMeshRenderer, and the material goes to its MeshRenderer and SkinnedMeshRenderer. Each
 * component draws its own random element, so two components on one object can end up with
 * different picks.
 */
using UnityEngine;

namespace K.Mono
{
	public class KMeshAndMaterialRandomizer : MonoBehaviour
	{
		[UnityEngine.HeaderAttribute("Custom Object, or leave NULL for self :) ")]
        public GameObject						_GameObject = null;
		public Mesh[]							_Meshes = null;
		public Material[]						_Materials = null;
		[UnityEngine.HeaderAttribute("Actual Meshors")]
        
        public bool								_RandomizeMesh = true;
		public bool								_RandomizeMaterial = true;

		// Use this for initialization
		void Awake()
		{
        	if (_GameObject == null)
			{
				_GameObject = gameObject;
			}

			MeshFilter _MF = _GameObject.GetComponent<MeshFilter>();
			MeshRenderer _MR = _GameObject.GetComponent<MeshRenderer>();
			SkinnedMeshRenderer _SMR = _GameObject.GetComponent<SkinnedMeshRenderer>();

			// Without any of the three components, nothing is changed.
			if (_MF == null && _SMR == null && _MR == null)
			{
				return;
			}

			// A null or empty array leaves that part unchanged, just as a cleared flag does.
			if (_RandomizeMesh && _Meshes != null && _Meshes.Length > 0)
			{
				if (_MF)
				{
					if (_MF.mesh != null)
					{
						_MF.mesh = Utils.ArrayRandomElement(_Meshes);
					}
					else
					{
                        _MF.sharedMesh = Utils.ArrayRandomElement(_Meshes);
                    }
					
                    
				}
				if (_SMR)
				{
					_SMR.sharedMesh = Utils.ArrayRandomElement(_Meshes);
				}
			}
			if (_RandomizeMaterial && _Materials != null && _Materials.Length > 0)
			{
				if (_MR)
				{
                    _MR.material = Utils.ArrayRandomElement(_Materials);
                }
				if (_SMR)
				{
                    _SMR.material = Utils.ArrayRandomElement(_Materials);
                }
			}
		}
	}
}
