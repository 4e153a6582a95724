/*
 * Maps a float linearly between ranges: 5 from 0–10 onto 100–200 gives 150.
 */
using UnityEngine;

public static class ExtensionMethods
{

	public static float Remap(this float value, float min1, float max1, float min2, float max2)
	{
		return ((value - min1) / (max1 - min1)) * (max2 - min2) + min2;
	}
}
