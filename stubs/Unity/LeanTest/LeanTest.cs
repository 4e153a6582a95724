// Stand-in for LeanTween's LeanTest (its test bookkeeping and report).
using UnityEngine;

public class LeanTest
{
	private static int s_expected = 0;
	private static int s_passes = 0;

	public static bool testsFinished;

	public static string formatB(string str)
	{
		return "<b>" + str + "</b>";
	}

	public static void overview()
	{
		testsFinished = true;
		Debug.Log(formatB("Final Report:") + " _____________________ PASSED: " + s_passes + " FAILED: " + (s_expected - s_passes) + " ");
	}
}
