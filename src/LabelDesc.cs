/*
 * Switches a GameObject on and fills its label and description TextMeshPro fields, or switches it
 * off.
 */
using UnityEngine;
using TMPro;

public class LabelDesc : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI m_label;
    [SerializeField] private TextMeshProUGUI m_desc;

    public TextMeshProUGUI Label
    {
        get
        {
            return m_label;
        }
    }

    public TextMeshProUGUI Description
    {
        get
        {
            return m_desc;
        }
    }


    public void Show(string label, string description)
    {
        gameObject.SetActive(true);
        // An unassigned field is skipped, and the object still becomes active.
        if (m_label != null) m_label.text = label;
        if (m_desc != null) m_desc.text = description;

    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }
}
