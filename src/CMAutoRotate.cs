using UnityEngine;

public class CMAutoRotate : MonoBehaviour
{
	public Vector3 _AngularSpeed = new Vector3(0, 0, 0);
	public bool _UseEngineTime = false;

	// Use this for initialization
	void Start()
	{
	}

	// Update is called once per frame
	void Update()
	{
		// _AngularSpeed is in degrees per second. Unscaled time keeps the rotation going while the
		// time scale is zero.
		transform.Rotate(_AngularSpeed * (!_UseEngineTime ? Time.deltaTime : Time.unscaledDeltaTime));
	}
}
