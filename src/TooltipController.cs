/*
 * Runs one tooltip through Initial, Hidden and Shown states. Init sets the localised text and
 * moves the tooltip to Hidden; after that, Update shows or hides it whenever the optional
 * delegates ask. Show and Hide fire animator triggers only on a real state change and keep the
 * tooltip manager's current tooltip in step.
 */
using System;
using System.Collections;
using TMPro;
using UnityEngine;

internal class TooltipController : MonoBehaviour
{
	public delegate bool ShouldDelegate();

	public enum Style
	{
		SingleLine,
		MultiLine,
		LargeMultiLine
	}

	private enum State
	{
		Initial,
		Shown,
		Hidden
	}

	[SerializeField]
	private Vector2 m_offset;

	[SerializeField]
	private Animator m_animator;

	[SerializeField]
	private TextMeshProUGUI m_text;

	private Style m_style;

	private State m_state;

	public ShouldDelegate m_shouldHide;

	public ShouldDelegate m_shouldShow;

	public Action m_onClick;

	private void Start()
	{
	}

	private void OnDestroy()
	{
	}

	public bool IsVisible()
	{
		return m_state == State.Shown;
	}

	private void Update()
	{
		// Nothing happens in the Initial state, so the delegates have no effect until Init has
		// run.
		if (m_state == State.Shown)
		{
			if (m_shouldHide != null && m_shouldHide())
			{
				Hide();
			}
		}
		else if (m_state == State.Hidden && m_shouldShow != null && m_shouldShow())
		{
			Show();
		}
	}

	public void Init(string text, float timeout)
	{
		// The timeout counts from Init, not from Show. It hides the tooltip only if it is shown
		// when time runs out.
		if (timeout > 0f)
		{
			StartCoroutine(HideAfter(timeout));
		}
		m_text.text = MonoSingleton<MeltaLorLocalisation>.Instance.GetLocalisedString(text);
		m_state = State.Hidden;
	}

	private IEnumerator HideAfter(float timeout)
	{
		yield return new WaitForSeconds(timeout);
		if (base.gameObject != null && m_state == State.Shown)
		{
			Hide();
		}
	}

	public void Show()
	{
		if (m_state != State.Shown)
		{
			m_animator.SetTrigger("Show");
			m_state = State.Shown;
			// Registers this as the manager's current tooltip. Hide clears it only while this is current.
			MonoSingleton<TooltipManager>.Instance.SetCurrentTooltip(this);
		}
	}

	public void Hide()
	{
		if (m_state != State.Hidden)
		{
			m_animator.SetTrigger("Hide");
			m_state = State.Hidden;
			if (MonoSingleton<TooltipManager>.Instance.GetCurrentTooltip() == this)
			{
				MonoSingleton<TooltipManager>.Instance.SetCurrentTooltip(null);
			}
		}
	}

	public void OnClick()
	{
		if (m_onClick != null)
		{
			m_onClick();
		}
	}

	public void SetAnchorAndLayout(TooltipBuilder.Anchor anchor)
	{
		// Anchors other than these two leave the alignment unchanged.
		switch (anchor)
		{
		case TooltipBuilder.Anchor.BottomLeft:
			m_animator.SetTrigger("SetAlignBottomLeft");
			break;
		case TooltipBuilder.Anchor.TopLeft:
			m_animator.SetTrigger("SetAlignTopLeft");
			break;
		}
	}
}
