using UnityEngine;

/// <summary>
/// A camera effect played when a tactical card fires: it focuses the camera on the target with the
/// playing team's values and then returns to the default camera.
/// </summary>
public abstract class CameraAction : ScriptableObject
{
	[SerializeField] protected TeamCameraValues m_homeCamValues;
	[SerializeField] protected TeamCameraValues m_awayCamValues;

	protected CameraController m_camera;
	protected TacticalCardLogic m_tcLogic;
	protected int m_teamID;
	protected GameObject m_target;

	private Vector3 m_defaultPosition;
	private Vector3 m_defaultRotation;
	private float m_defaultFOV;
	private float m_defaultTimeScale;

	public virtual void PlayVFX(CameraController camera, int teamID, TacticalCardLogic tcLogic, GameObject target)
	{
		m_camera = camera;
		m_teamID = teamID;
		m_tcLogic = tcLogic;
		m_target = target;

		m_defaultPosition = camera.transform.localPosition;
		m_defaultRotation = camera.transform.localEulerAngles;
		m_defaultFOV = camera.Camera.fieldOfView;
		m_defaultTimeScale = Time.timeScale;
	}

	protected TeamCameraValues GetCamValues()
	{
		return m_teamID == 0 ? m_homeCamValues : m_awayCamValues;
	}

	// The camera's local position that frames the target.
	protected Vector3 GetFocusPositionOffset()
	{
		return m_target.transform.position + GetCamValues().m_focusPositionOffset;
	}

	protected void GoBackToDefaultCam()
	{
		m_camera.transform.localPosition = m_defaultPosition;
		m_camera.transform.localEulerAngles = m_defaultRotation;
		m_camera.Camera.fieldOfView = m_defaultFOV;
		Time.timeScale = m_defaultTimeScale;
	}
}
