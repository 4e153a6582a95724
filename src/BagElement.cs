/*
 * Drives a bag's animator on layer 0 and shows a quantity counter. The Is properties read the
 * current state name, and TriggerNextItem and Close restart the item and close clips from the
 * start. OnRevealItem and OnClosed pass on to whatever callbacks a caller has assigned.
 */
using System;
using TMPro;
using UnityEngine;

public class BagElement : MonoBehaviour
{
	[SerializeField]
	private Animator m_animator;

	[SerializeField]
	private TextMeshProUGUI m_quantityText;

	private int m_quantity;

	public Action OnRevealItemCallback;

	public Action OnCloseCallback;

	public bool IsIdle
	{
		get
		{
			return m_animator.GetCurrentAnimatorStateInfo(0).IsName("idle");
		}
	}

	public bool IsDropping
	{
		get
		{
			return m_animator.GetCurrentAnimatorStateInfo(0).IsName("drop");
		}
	}

	public bool IsClosing
	{
		get
		{
			return m_animator.GetCurrentAnimatorStateInfo(0).IsName("close");
		}
	}

	public void SetQuantity(int quantity)
	{
		m_quantity = quantity;
		m_quantityText.text = quantity.ToString();
	}

	public void DecrementQuantity()
	{
		m_quantity--;
		m_quantityText.text = m_quantity.ToString();
	}

	public void OnRevealItem()
	{
		if (OnRevealItemCallback != null)
		{
			OnRevealItemCallback();
		}
	}

	public void TriggerNextItem()
	{
		m_animator.Play("item", 0, 0f);
	}

	public void Close()
	{
		// Play is skipped while already closing, so repeated Close calls don't restart the close
		// clip at time zero.
		if (!IsClosing)
		{
			m_animator.Play("close", 0, 0f);
		}
	}

	public void OnClosed()
	{
		if (OnCloseCallback != null)
		{
			OnCloseCallback();
		}
	}
}
