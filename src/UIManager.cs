/*
 * A scene-wide singleton that owns the input manager, ticks it each frame, and holds two
 * serialized popups reused for every message and confirmation. Each Show call reassigns the
 * popup's callbacks, so a later call replaces the handlers of an earlier popup that is still open.
 */
using System;
using UnityEngine;

public class UIManager : MonoSingleton<UIManager>
{
    [SerializeField] private IPopup m_messagePopup;
    [SerializeField] private IPopup m_confirmPopup;

    private InputManager m_inputManager = new InputManager();

    public InputManager InputManager
    {
        get
        {
            return m_inputManager;
        }
    }

    private void Update()
    {
        m_inputManager.Update();
    }

    public void ShowMessagePopup(string title, string message)
    {
        m_messagePopup.OnOk = m_messagePopup.Hide;
        m_messagePopup.Show(title, message, null, null, true, false);
    }

    /// <summary>
    /// The popup stays open after OK; the receiver hides it when done.
    /// </summary>
    public void ShowConfirmPopup(string message, Action<IPopup> onConfirm)
    {
        m_confirmPopup.OnOk = () => onConfirm(m_confirmPopup);
        // The cancel handler is cleared so that one left by an earlier caller cannot run.
        m_confirmPopup.OnCancel = null;
        m_confirmPopup.Show(null, message, null, null);
    }

    public void ShowNoCurrencyPopup(string itemName, Currency currency)
    {
        MeltaLorLocalisation loc = MonoSingleton<MeltaLorLocalisation>.Instance;
        // The currency name id is ID_ plus the upper-cased enum name; a member named Coins would
        // give ID_COINS.
        string currencyName = loc.GetLocalisedString("ID_" + currency.ToString().ToUpper());
        ShowMessagePopup(string.Format(loc.GetLocalisedString("ID_NO_CURRENCY_TITLE"), currencyName), string.Format(loc.GetLocalisedString("ID_NO_CURRENCY"), currencyName, itemName));
    }
}
