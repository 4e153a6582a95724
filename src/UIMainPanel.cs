/// <summary>
/// Exposes a refresh event that other code subscribes to and fires through TriggerRefreshPanel.
/// </summary>
public class UIMainPanel : UnityEngine.MonoBehaviour
{
    [UnityEngine.SerializeField][UnityEngine.Header("Canvas")]
    private UnityEngine.CanvasGroup m_canvasGroup;
    [UnityEngine.SerializeField]
    private UnityEngine.Canvas m_canvas;

    /// <summary>
    /// Starts as a no-op handler, so the delegate is non-null until every handler is removed.
    /// </summary>
    private System.Action m_onRefresh = (() => { return; });

    public event System.Action OnRefreshPanel
    {
        add
        {
            // Removing before adding keeps a handler subscribed at most once, so it runs once per
            // trigger.
            m_onRefresh -= value;
            m_onRefresh += value;
        }
        remove
        {
            m_onRefresh -= value;
        }
    }

    public void TriggerRefreshPanel()
    {
        if ( m_onRefresh != null )
        {
            m_onRefresh();
        }
    }
}
