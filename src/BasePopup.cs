/*
 * Shows a panel with a title, body text and OK/Cancel buttons, growing it from zero scale on show
 * and shrinking it on hide before the object is switched off. Show and Hide share the m_tweener
 * field and a pending "Disable" Invoke. Show finishes any running tween and cancels that pending
 * call, so reopening soon after Hide is not switched off by the earlier Hide. Button clicks are
 * passed on to the OnOk and OnCancel delegates that callers assign.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System;

public class BasePopup : MonoBehaviour
{
   
   
    [SerializeField] private Transform  m_panel; 

    [SerializeField] private Text m_title;
    [SerializeField] private Text m_content;

    [SerializeField] private Button m_okButton;
    [SerializeField] private Button m_cancelButton;
    [SerializeField] private Text m_okText;
    [SerializeField] private Text m_cancelText;

    [SerializeField] private DOTweenAnimation m_closeAnimation;
    
    [SerializeField] private bool m_autoAnim = true;
    [SerializeField] private float m_animTime = 0.25f;
    [SerializeField] private Ease m_popInScaleEase = Ease.InQuint;
    [SerializeField] private Ease m_popOutScaleEase = Ease.OutQuint;
    
    Tweener m_tweener;

    public Action OnOk;
    public Action OnCancel;

    public Button OkButton
    {
        get
        {
            return m_okButton;
        }
    }

    public Button CancelButton
    {
        get
        {
            return m_cancelButton;
        }
    }

    public virtual void Show(string title, string content, string okText, string cancelText,bool animate=true)
    {
       
        // check if is null to allow for default prefab assets to be used 
        if(title != null)m_title.SetLocalisedText(title);
        if(content != null)m_content.SetLocalisedText(content);
        if (okText != null)  m_okText.SetLocalisedText(okText);  
        if (cancelText != null)m_cancelText.SetLocalisedText(cancelText); 

        gameObject.SetActive(true);
        // A Hide called less than m_animTime ago still has Disable queued, and without this cancel
        // it would deactivate the popup that was just reopened.
        if (IsInvoking("Disable")) CancelInvoke("Disable");
        // Complete snaps any running grow or shrink tween to its end value, so it cannot fight the
        // new scale set below.
        if (m_tweener != null) m_tweener.Complete();
        
        if (animate&& m_autoAnim)
        {
            // Starting at zero makes the tween run from 0 to 1; SetUpdate(true) uses unscaled
            // time, so the popup still opens while Time.timeScale is 0.
            m_panel.transform.localScale = Vector3.zero;           
            m_tweener = m_panel.transform.DOScale(1f, m_animTime).SetEase(m_popInScaleEase).SetUpdate(true);
        }else
        {
            m_panel.transform.localScale = Vector3.one;           
            
        }
    }

    public void Hide()
    {
        if (m_autoAnim)
        {
            if (m_tweener != null) m_tweener.Complete();
            // The shrink runs on unscaled time like the grow, and deactivates at its end unless Show cancelled the pending Disable.
            if(m_panel != null)m_tweener = m_panel.transform.DOScale(0f, m_animTime).SetEase(m_popOutScaleEase).SetUpdate(true).OnComplete(() => { if (IsInvoking("Disable")) { CancelInvoke("Disable"); Disable(); } });            
            // The timed Disable also acts as the flag that OnComplete checks. Invoke follows
            // scaled time, so during a pause only the tween callback deactivates the object, and
            // with no panel only this timer does.
            Invoke("Disable", m_animTime);
        }
        else
        {
            gameObject.SetActive(false);
        }
    }

    public void Disable()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Only forwards the click; it does not hide the popup, so the receiver must call Hide itself.
    /// </summary>
    public void OnOkClicked()
    {
        if (OnOk != null)
        {
            OnOk();
        }
        else { Debug.LogWarning("Ok Button clicked with no receiver!"); }
    }

    public void OnCancelClicked()
    {
        if (OnCancel != null)
        {
            OnCancel();
        }
        else { Debug.LogWarning("Cancel Button clicked with no receiver!"); }
    }

    

    /// <summary>
    /// Deactivates at once, without touching m_tweener or any pending Disable.
    /// </summary>
    public void OnCloseAnimationFinished()
    {
        gameObject.SetActive(false);
    }
}
