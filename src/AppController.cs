using UnityEngine;

public class AppController : MonoSingleton<AppController>
{
    [SerializeField] private string m_appStoreUrl;

    /// <summary>
    /// Asks to update; OK opens the store page.
    /// </summary>
    public void PromptGoToAppStore()
    {
        UIManager.Instance.ShowConfirmPopup(MonoSingleton<MeltaLorLocalisation>.Instance.GetLocalisedString("ID_UPDATE_AVAILABLE"), popup =>
        {
            popup.Hide();
            Application.OpenURL(m_appStoreUrl);
        });
    }
}
