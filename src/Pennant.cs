/*
 * A selectable pennant cell. Init sets its sprite and index, and a click shows its tick and
 * announces the index through a static event that every subscribed listener receives.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class Pennant : MonoBehaviour
{
    [SerializeField] private Image m_image;
    [SerializeField] private Image m_tickImage;

    public int Index { get; private set; }

    public static Action<int> m_onSelectedPennant;

    public void Init(Sprite sprite, int index)
    {
        m_image.sprite = sprite;
        Index = index;
    }

    public void UnTick()
    {
        m_tickImage.gameObject.SetActive(false);
    }

    public void SelectedClick()
    {
        m_tickImage.gameObject.SetActive(true);

        if (m_onSelectedPennant != null) m_onSelectedPennant(this.Index);
    }
}
