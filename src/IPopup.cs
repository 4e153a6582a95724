/*
 * A reusable dialog component fills in localised title, body and button labels, chooses which
 * buttons appear, and plays an open tween and animator trigger when shown. Show registers Hide as
 * the Android back-button callback and Hide removes it, so each Show should be paired with a Hide.
 * The button handlers forward to the public OnOk and OnCancel delegates. OnClose fires from Hide,
 * whether the popup was dismissed by cancel, the back button or a direct call.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class IPopup : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI m_title;
    [SerializeField] private TextMeshProUGUI m_content;
    [SerializeField] private Button m_okButton;
    [SerializeField] private Button m_rejectButton;
    [SerializeField] private Button m_cancelButton;
    [SerializeField] private TextMeshProUGUI m_okText;
    [SerializeField] private TextMeshProUGUI m_rejectButtonText;
    [SerializeField] private DOTweenAnimation m_closeAnimation;
    [SerializeField] private Animator m_animator;
    [SerializeField] private Sprite m_redButtonSprite;
    [SerializeField] private Sprite m_blueButtonSprite;
    [SerializeField] private GameObject m_ftueCharacter;
    [SerializeField] private Image m_dimImage;
    
    public System.Action OnOk;
    public System.Action OnCancel;
    public System.Action OnClose;

    public Button OkButton => m_okButton;
    public Button CancelButton => m_cancelButton;
    public GameObject FtueCharacter => m_ftueCharacter;
    public Image DimImage => m_dimImage;
    
    /// <summary>
    /// Changes only the body text, skipping a null string or a missing content field, so it can
    /// update the message of a popup that is already showing.
    /// </summary>
    public void SetContent(string loc)
    {
        if (loc != null && m_content != null)
        {
            m_content.SetLocalisedText(loc);
        }
    }
    
    public virtual void Show(
        string title,
        string content,
        string okText,
        string cancelText,
        bool showCloseButton = true,
        bool showRejectButton = true,
        bool useBlueButton = false)
    {
        if (UIManager.Instance != null)
        {
            UIManager.Instance.InputManager.AndroidBackButtonCallbacks.Callback = Hide;
        }

        // A null title hides the title object instead of leaving stale text from an earlier Show.
        if (title != null)
        {
            m_title.SetLocalisedText(title);
            m_title.gameObject.SetActive(true);
        }
        else
        {
            if (m_title != null)
            {
                m_title.gameObject.SetActive(false);
            }
        }
        if (content != null && m_content != null)
        {
            m_content.SetLocalisedText(content);
        }
        if (okText != null)
        {
            m_okText.SetLocalisedText(okText);
        }
        if (cancelText != null)
        {
            m_rejectButtonText.SetLocalisedText(cancelText);
        }

        if (m_cancelButton != null)
        {
            m_cancelButton.gameObject.SetActive(showCloseButton);
        }
        if (m_rejectButton != null)
        {
            m_rejectButton.gameObject.SetActive(showRejectButton);
            // The sprite is reassigned on every Show, so a colour set earlier through
            // SetCancelButtonColorToBlue or SetCancelButtonColorToRed is overwritten unless
            // useBlueButton matches it.
            if (useBlueButton)
            {
                m_rejectButton.image.sprite = m_blueButtonSprite;
            }
            else
            {
                m_rejectButton.image.sprite = m_redButtonSprite;
            }
        }

        // The object is activated before the tween restart and animator trigger, because an
        // inactive object's animator does not update.
        gameObject.SetActive(true);
        if (m_closeAnimation != null)
        {
            m_closeAnimation.DORestartById("open");
        }

        if (m_animator != null)
        {
            m_animator.SetTrigger("Show");
        }
    }

    public void SetCancelButtonColorToBlue()
    {
        // Returns silently when the sprite is unassigned, leaving the current sprite in place.
        if (m_blueButtonSprite == null)
        {
            return;
        }
        m_rejectButton.image.sprite = m_blueButtonSprite;
    }

    public void SetCancelButtonColorToRed()
    {
        if (m_redButtonSprite == null)
        {
            return;
        }
        m_rejectButton.image.sprite = m_redButtonSprite;
    }

    public void Hide()
    {
        if (UIManager.Instance != null)
        {
            UIManager.Instance.InputManager.AndroidBackButtonCallbacks.Remove(Hide);
        }
        // OnClose runs after deactivation, so its handlers see the popup already hidden.
        gameObject.SetActive(false);
        if (m_animator != null)
        {
            m_animator.SetTrigger("Hide");
        }
        if (OnClose != null)
        {
            OnClose();
        }
    }

    public void Disable()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Does not hide the popup; the OnOk receiver decides whether to call Hide.
    /// </summary>
    public void OnOkClicked()
    {
        if (OnOk != null)
        {
            OnOk();
        }
        else
        {
            Debug.LogWarning("Ok Button clicked with no receiver!");
        }
    }

	public void OnCancelClicked()
	{
		// Hide runs first, so OnClose fires before OnCancel.
		Hide();
		if (OnCancel != null)
		{
			OnCancel();
		}
		else
		{
			Debug.LogWarning("Cancel Button clicked with no receiver!");
		}
	}

    /// <summary>
    /// Unlike Hide, this only deactivates the object, leaving the back-button registration and
    /// OnClose untouched, just as Disable does.
    /// </summary>
    public void OnCloseAnimationFinished()
    {
        gameObject.SetActive(false);
    }
}
