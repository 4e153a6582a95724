using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A tactical card as the data file defines it. Each effect raises or lowers one team stat
/// ("ovr", "att" or "def") by a fraction.
/// </summary>
public class TacticalCard
{
	public class Effect
	{
		public string key;
		public string stat;
		public float value;
	}

	public string ID;
	public string Name;
	public int ManagerPoints;
	public List<Effect> effects = new List<Effect>();

	private Sprite m_icon;

	public Sprite Icon
	{
		get
		{
			if (m_icon == null)
			{
				m_icon = Resources.Load<Sprite>(ID);
			}
			return m_icon;
		}
	}

	public Dictionary<string, float> GetEffects()
	{
		Dictionary<string, float> result = new Dictionary<string, float>();
		foreach (Effect effect in effects)
		{
			result[effect.key] = effect.value;
		}
		return result;
	}

	public bool HasStat(string stat, string effectKey)
	{
		return effects.Exists(e => e.key == effectKey && e.stat == stat);
	}
}
