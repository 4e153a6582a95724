using UnityEngine;
using UnityEngine.UI;

public static class ScrollUtils
{
	/// <summary>
	/// Scrolls the content so the target's centre sits at viewportPosition of the viewport height
	/// (0 top, 0.5 middle), kept inside the content.
	/// </summary>
	public static void SnapToTransform(ScrollRect scrollRect, RectTransform content, RectTransform target, float viewportPosition)
	{
		float viewportHeight = scrollRect.GetComponent<RectTransform>().rect.height;
		float maxScroll = Mathf.Max(0f, content.rect.height - viewportHeight);

		Vector3 position = content.localPosition;
		position.y = Mathf.Min(Mathf.Max(-target.localPosition.y - viewportHeight * viewportPosition, 0f), maxScroll);
		content.localPosition = position;
	}
}
