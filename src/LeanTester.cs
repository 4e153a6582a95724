/*
 * After timeout seconds of real time, unaffected by Time.timeScale, logs a timeout and prints
 * LeanTest's overview unless LeanTest reports its tests finished.
 */
using UnityEngine;
using System.Collections;

public class LeanTester : MonoBehaviour
{
	public float timeout = 15.0f;

	public void Start()
	{
		StartCoroutine(timeoutCheck());
	}

	private IEnumerator timeoutCheck()
	{
		float pauseEndTime = Time.realtimeSinceStartup + timeout;
		while (Time.realtimeSinceStartup < pauseEndTime)
		{
			yield return 0;
		}
		if (!LeanTest.testsFinished)
		{
			Debug.Log(LeanTest.formatB("Tests timed out!"));
			LeanTest.overview();
		}
	}
}
