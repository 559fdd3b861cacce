using UnityEngine;

public class KDestroyParticlesSelf : MonoBehaviour
{
	private ParticleSystem _Particles = null;

	// Use this for initialization
	void Start()
	{
		_Particles = gameObject.GetComponent<ParticleSystem>();
	}

	// Update is called once per frame
	void Update()
	{
		// Without a ParticleSystem, the object is never destroyed.
		if (_Particles && !_Particles.IsAlive())
		{
			GameObject.Destroy(gameObject);
		}
	}
}
