/*
 * Turns the object each frame to match the main camera's orientation, so a plane always faces the
 * view.
 */
using UnityEngine;

public class CameraFacingPlane : MonoBehaviour
{
	private Camera m_Camera;
	void Awake()
	{
		m_Camera = Camera.main;
	}
	void Update()
	{
		transform.LookAt(transform.position + m_Camera.transform.rotation * Vector3.forward, m_Camera.transform.rotation * Vector3.up);
	}
}
