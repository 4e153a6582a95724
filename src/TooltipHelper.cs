using TMPro;
using UnityEngine;

/// <summary>
/// Hint bubble shown at a world position, with the arrow on the side it points from.
/// </summary>
public class TooltipHelper : MonoBehaviour
{
    public enum TooltipArrowPosition
    {
        Top,
        Bottom,
        Left,
        Right
    }

    [SerializeField] private TextMeshProUGUI m_text;
    // One arrow per TooltipArrowPosition, in its order.
    [SerializeField] private GameObject[] m_arrows;

    public void ShowTooltip(string locTextId, Vector3 worldPos, TooltipArrowPosition arrowPosition)
    {
        m_text.SetLocalisedText(MonoSingleton<MeltaLorLocalisation>.Instance.GetLocalisedString(locTextId));
        transform.position = worldPos;
        for (int i = 0; i < m_arrows.Length; i++)
        {
            m_arrows[i].SetActive(i == (int)arrowPosition);
        }
        gameObject.SetActive(true);
    }
}
