/*
 * Shows a grid of pennants, built once from the sprites passed to the first Show; later calls
 * reuse the existing cells and only replace the close callback. While enabled, it listens to the
 * static pennant event. When one pennant is chosen, it unticks all the others and hides itself.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PennantBrowser : MonoBehaviour
{
    [SerializeField] private RectTransform m_gridLayoutContainer;
    [SerializeField] private GameObject m_pennant;

    private Action m_onCloseCallback = null;

    private List<GameObject> m_banners = new List<GameObject>();

    private void OnEnable()
    {
        Pennant.m_onSelectedPennant += SelectedPennantClicked;
    }

    private void OnDisable()
    {
        Pennant.m_onSelectedPennant -= SelectedPennantClicked;
    }

    private void OnDestroy()
    {
        foreach (var item in m_banners)
        {
            Destroy(item);
        }

        m_banners.Clear();
    }

    private void SelectedPennantClicked(int index)
    {
        for (int i = 0; i < m_banners.Count; i++)
        {
            // List position i matches each pennant's Index, because cells are created in order
            // with Init(banners[i], i).
            if (i != index)
            {
                m_banners[i].GetComponent<Pennant>().UnTick();
            }
        }

        Hide();
    }

    public void Show(List<Sprite> banners, Action onCloseCallback)
    {
        this.gameObject.SetActive(true);
        m_onCloseCallback = onCloseCallback;
        if (m_banners.Count > 0) return;

        for (int i = 0; i < banners.Count; i++)
        {
            GameObject banner = Instantiate(m_pennant, m_gridLayoutContainer.transform);
            banner.GetComponent<Pennant>().Init(banners[i], i);
            m_banners.Add(banner);
        }
    }

    public void Hide()
    {
        // The callback runs before deactivation, and OnDisable unsubscribes from the pennant event
        // afterwards.
        if (m_onCloseCallback != null)
            m_onCloseCallback();

        this.gameObject.SetActive(false);
    }
}
