using System;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// One team's camera settings for a card effect. The times are unscaled seconds.
/// </summary>
[Serializable]
public class TeamCameraValues
{
	public Vector3 m_focusPositionOffset;
	public Vector3 m_focusRotationOffset;
	public float m_FOV;
	public float m_easeInTime;
	public Ease m_easeInCurve;
	public float m_timeScaleAtFocus;
	public float m_waitTime;
}
