/*
 * Region chooser. Show builds a fresh list each time: an international entry with index -1,
 * followed by one entry per nation. Hide destroys those items again. Selecting an item broadcasts
 * its index as the region on the main-menu event channel, then hides the popup.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class RegionPopup : MonoBehaviour
{
    [SerializeField] private RectTransform m_gridLayoutContainer;
    [SerializeField] private GameObject m_listItem;

    private Action m_onCloseCallback = null;

    private List<GameObject> m_listItems = new List<GameObject>();

    private void OnEnable()
    {
        ListItem.m_onSelectedListItem += SelectedListItemClicked;
    }

    private void OnDisable()
    {
        ListItem.m_onSelectedListItem -= SelectedListItemClicked;
    }

    private void OnDestroy()
    {
        Destroy();
    }

    /// <summary>
    /// The calls inside pass a GameObject, so they resolve to Unity's Object.Destroy rather than to
    /// this parameterless method.
    /// </summary>
    private void Destroy()
    {
        foreach (var item in m_listItems)
        {
            Destroy(item);
        }

        m_listItems.Clear();
    }

    private void SelectedListItemClicked(int index)
    {
        IntEventArgExtend param = new IntEventArgExtend();
        param.payload = index;
        // -1 means international; values of 0 and above are indices into GameData.Nations.
        PMEventHandlerManager.Broadcast(eEventChannel.eMainMenu, eMainMenuEvents.eSetRegion, param);
        Hide();
    }

    public void Show(Action onCloseCallback)
    {
        GameObject newItem = Instantiate(m_listItem, m_gridLayoutContainer.transform);
        newItem.GetComponent<ListItem>().Init(MonoSingleton<MeltaLorLocalisation>.Instance.GetLocalisedString("ID_INTERNATIONAL"), -1);
        m_listItems.Add(newItem);

        for (int i = 0; i < MonoSingleton<GameData>.Instance.Nations.Count; i++)
        {
            newItem = Instantiate(m_listItem, m_gridLayoutContainer.transform);
            newItem.GetComponent<ListItem>().Init(MonoSingleton<GameData>.Instance.Nations[i], i);
            m_listItems.Add(newItem);
        }


        // Activating after building means OnEnable subscribes to list-item selection only once the
        // items exist.
        this.gameObject.SetActive(true);
        m_onCloseCallback = onCloseCallback;
    }

    public void Hide()
    {
        Destroy();
        if (m_onCloseCallback != null)
            m_onCloseCallback();

        this.gameObject.SetActive(false);
    }
}
