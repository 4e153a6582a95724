/*
 * Holds a match reward and shows it in three bag items. Init sets coins and fp to zero and XP to
 * the pre-match total, and PlayAnimation then reveals each final value after its own delay.
 * GetReward returns the stored Reward object itself, so a caller's edits change what this element
 * holds.
 */
using UnityEngine;
using MsgPack;

public class Reward
{
	public int fp;
	public int coins;
	public int xp;
}

public class BagAward
{
	public string bagId;
	public string response;
}

public class ResultsRewardElement : MonoBehaviour
{
	[SerializeField] private TMPro.TextMeshProUGUI m_levelText;
	[SerializeField] private BagElement m_coinsItem;
	[SerializeField] private BagElement m_fpItem;
	[SerializeField] private BagElement m_xpItem;
	[SerializeField] private float m_itemDelay = 0.3f;

	private Reward m_reward;
	private int m_preMatchExperiencePoints;

	public void Init(MatchResultResponse response, int preMatchUserLevel, int preMatchExperiencePoints)
	{
		m_reward = response.reward;
		m_preMatchExperiencePoints = preMatchExperiencePoints;

		m_levelText.text = preMatchUserLevel.ToString();
		m_coinsItem.SetQuantity(0);
		m_fpItem.SetQuantity(0);
		m_xpItem.SetQuantity(preMatchExperiencePoints);
	}

	/// <summary>
	/// Init must run first. With the default 0.3 s delay, coins appear at 0.3 s, fp at 0.6 s and XP
	/// at 0.9 s, and XP shows pre-match points plus the gained XP, for example 120 + 30 = 150.
	/// </summary>
	public System.Collections.IEnumerator PlayAnimation()
	{
		yield return new WaitForSeconds(m_itemDelay);
		m_coinsItem.SetQuantity(m_reward.coins);

		yield return new WaitForSeconds(m_itemDelay);
		m_fpItem.SetQuantity(m_reward.fp);

		yield return new WaitForSeconds(m_itemDelay);
		m_xpItem.SetQuantity(m_preMatchExperiencePoints + m_reward.xp);
	}

	public Reward GetReward()
	{
		return m_reward;
	}

	public BagElement GetCoinsRewardItem()
	{
		return m_coinsItem;
	}
}
