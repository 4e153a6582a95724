/*
 * Shows a large inbox message's text in its label.
 */
using TMPro;
using UnityEngine;

public class InboxMessageLarge : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI m_message;

    public void Init(string localisedText)
    {
        m_message.SetLocalisedText(localisedText);
    }
}
