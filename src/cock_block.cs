/*
 * After each frame's updates, turns toward the main camera, with world-down as up.
 */
using UnityEngine;

public class cock_block : MonoBehaviour {

	// Use this for initialization
	void Start () {
		
	}

    private void LateUpdate()
    {
        transform.LookAt(Camera.main.transform.position, -Vector3.up);
    }
}
