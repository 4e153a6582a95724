/*
 * Raises the EventSystem drag threshold on dense screens so that a drag needs a similar physical
 * distance at any dpi.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class DragThresholdUtil : MonoBehaviour
{
    void Start()
    {
        EventSystem eventSystem = GetComponent<EventSystem>();
        var defaultThresh = eventSystem.pixelDragThreshold;
        // Scaled against a 160 dpi baseline: at 320 dpi, a threshold of 10 becomes 20. Max keeps
        // it at the default when dpi is low or reported as 0.
        eventSystem.pixelDragThreshold = Mathf.Max(defaultThresh, (int)(defaultThresh * Screen.dpi / 160f));
    }
}
