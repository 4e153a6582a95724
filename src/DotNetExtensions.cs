using System.Collections;

public static class DotNetExtensions
{
	/// <summary>
	/// Yielded from a coroutine, waits the given number of frames.
	/// </summary>
	public static IEnumerator Frames(int count)
	{
		for (int i = 0; i < count; i++)
		{
			yield return null;
		}
	}
}
