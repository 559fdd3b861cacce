/*
 * On Awake, sets each material's render queue from m_queues by index, stopping at the shorter of
 * the two arrays.
 */
using UnityEngine;

namespace K {
	[AddComponentMenu("DalleTro/Rendering/SetRenderQueue")]
	class KSetRenderQueue : MonoBehaviour
	{
		[SerializeField]
		protected int[] m_queues = new int[]{3000};

		protected void Awake()
		{
			Material[] materials = GetComponent<Renderer>().materials;
			for(int i = 0; i < materials.Length && i < m_queues.Length; ++i)
			{
				materials[i].renderQueue = m_queues[i];
			}
		}
	}
}
