/*
 * MonoBehaviour whose only non-empty method, OnHideEnd, deactivates its GameObject.
 */
using UnityEngine;

public class FtueCardsPopup : MonoBehaviour
{
    private void Start()
    {
    }

    private void Update()
    {
    }

    public void OnHideEnd()
    {
        // Once inactive, Unity stops calling Update on this object's components.
        gameObject.SetActive(false);
    }

    public void OnClose()
    {
    }
}
