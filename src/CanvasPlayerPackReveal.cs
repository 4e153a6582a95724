/*
 * On start, binds the attached Canvas to the camera of the object tagged MainCamera, overwriting
 * any inspector-set RenderCam.
 */
#pragma warning disable 0105

using System;
using UnityEngine;

[global::System.Serializable]
public class CanvasPlayerPackReveal : MonoBehaviour
{
	public Camera RenderCam;

	private Canvas AnimationCanvas;

	public virtual void Start ()
	{
		AnimationCanvas = (Canvas)gameObject.GetComponent(typeof(Canvas));
		// Throws if nothing is tagged MainCamera.
		RenderCam = (Camera)GameObject.FindWithTag("MainCamera").GetComponent(typeof(Camera));
		AnimationCanvas.worldCamera = RenderCam;
	}

	public virtual void Main ()
	{
	}
}
