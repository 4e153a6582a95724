using UnityEngine;

// Monitors how fast the frames are updating and displays current framerate
public class FPSDisplay : MonoBehaviour
{
	// Smoothed frame time
	private float deltaTime;

	private void Awake()
	{
		// Disable on init
		this.enabled = false;
	}

	private void Update()
	{
		// Frames with zero delta, such as while paused, are skipped so they do not pull the
		// average down.
		if (Time.deltaTime > 0)
		{
			// Exponential moving average that moves 10% toward each new frame time; for example,
			// from 20 ms a 10 ms frame gives 19 ms.
			deltaTime += (Time.deltaTime - deltaTime) * 0.1f;
		}
	}

	void OnGUI()
	{
		int w = Screen.width, h = Screen.height;

		GUIStyle style = new GUIStyle();

		Rect rect = new Rect(0, 0, w, h * 2 / 100);
		style.alignment = TextAnchor.UpperLeft;
		// Font and label height are 2% of the screen height, using integer maths (1080 gives 21).
		style.fontSize = h * 2 / 100;
		style.fontStyle = FontStyle.Bold;
		style.normal.textColor = new Color(1f, 1f, 1f, 1.0f);
		float msec = (deltaTime * 1000f);
		// Before the first frame is counted, deltaTime is 0 and fps shows as infinity.
		float fps = 1 / deltaTime;
		string text = string.Format("{0:0.0} ms ({1:0.} fps)", msec, fps);
		GUI.Label(rect, text, style);
	}
}
