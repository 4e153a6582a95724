using TMPro;
using UnityEngine;
using UnityEngine.UI;

public static class UnityExtensions
{
    /// <summary>
    /// Shows the text as given; callers localise it first where it is an id.
    /// </summary>
    public static void SetLocalisedText(this Text label, string text)
    {
        label.text = text;
    }

    public static void SetLocalisedText(this TextMeshProUGUI label, string text)
    {
        label.text = text;
    }

    public static void ResetLocal(this Transform transform)
    {
        transform.localPosition = Vector3.zero;
        transform.localRotation = Quaternion.identity;
        transform.localScale = Vector3.one;
    }
}
