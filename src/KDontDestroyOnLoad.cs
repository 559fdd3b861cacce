using UnityEngine;

public class KDontDestroyOnLoad : MonoBehaviour
{
	// Use this for initialization
	public void Awake()
	{
		// Keeps this object alive across scene loads. Unity does this only for root objects.
		GameObject.DontDestroyOnLoad(gameObject);
	}
}
