/*
 * Tracks whether a pooled object is in use, saves and restores its local transform, and warns if
 * it is disabled while allocated unless m_allowDisable is set.
 */
using UnityEngine;


using System;

public class PooledObject : MonoBehaviour{

	public bool m_allocated = false;

	public bool m_allowDisable = false;

    public Guid m_guid = System.Guid.NewGuid();

    public void CaptureLocalTransform()
	{
		m_position = transform.localPosition;
		m_rotation = transform.localRotation;
		m_scale = transform.localScale;
	}

	/// <summary>
	/// Restores values saved by CaptureLocalTransform, so call that first; scale, then rotation,
	/// then position.
	/// </summary>
	public void ReapplyLocalTransform()
	{
		transform.localScale = m_scale;
		transform.localRotation = m_rotation;
		transform.localPosition = m_position;
	}

	public void Allocate()
	{
		if (!m_allocated)
		{
			m_allocated = true;
		}
	}

	/// <summary>
	/// Freeing an unallocated object only logs a message and still clears the flag.
	/// </summary>
	public void Free()
	{
		if (!m_allocated)
		{
			Debug.Log("BP Here");
		}
		m_allocated = false;
	}

	private void OnDisable()
	{
		if (m_allocated && !m_allowDisable)
		{
			Debug.LogWarning(gameObject.name + " was not expected to be disabled");
		}
	}

	private void OnDestroy()
	{
	}

	private Vector3 m_position;
	private Quaternion m_rotation;
	private Vector3 m_scale;
	
	

}
