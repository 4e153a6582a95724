using System;
using TMPro;
using UnityEngine;

public class ListItem : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI m_label;

    private int m_index;

    /// <summary>
    /// Static, so every open list hears every item; a listener must unsubscribe when disabled.
    /// </summary>
    public static Action<int> m_onSelectedListItem;

    public void Init(string label, int index)
    {
        m_label.SetLocalisedText(label);
        m_index = index;
    }

    public void SelectedClick()
    {
        if (m_onSelectedListItem != null) m_onSelectedListItem(m_index);
    }
}
