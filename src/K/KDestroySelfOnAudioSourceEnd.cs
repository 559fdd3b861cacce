using UnityEngine;

namespace K
{
	public class KDestroySelfOnAudioSourceEnd : MonoBehaviour
	{
		protected AudioSource			_AS = null;

		// Use this for initialization
		void Start()
		{
			_AS = GetComponent<AudioSource>();
		}

		// Update is called once per frame
		void Update()
		{
			// If the source is not playing on the first Update, the object is destroyed at once.
			if (_AS && !_AS.isPlaying)
			{
				GameObject.Destroy(gameObject);
			}
		}
	}
}
