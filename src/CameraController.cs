using UnityEngine;

/// <summary>
/// The match camera rig.
/// </summary>
public class CameraController : MonoBehaviour
{
	[SerializeField] private Camera m_camera;

	public Camera Camera
	{
		get { return m_camera; }
	}
}
