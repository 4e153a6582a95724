/*
 * League info with lazily loaded icons, plus Roman numeral formatting.
 */
using System.Collections.Generic;
using UnityEngine;

public class LeagueData
{
	private static readonly int[] s_romanValues = { 1000, 900, 500, 400, 100, 90, 50, 40, 10, 9, 5, 4, 1 };
	private static readonly string[] s_romanSymbols = { "M", "CM", "D", "CD", "C", "XC", "L", "XL", "X", "IX", "V", "IV", "I" };

	public string id;
	public string Name;
	public List<string> icons;

	private List<Sprite> m_icons;

	public Sprite GetIcon(int subLeagueIndex)
	{
		if (m_icons == null)
			m_icons = icons.ConvertAll(icon => Resources.Load<Sprite>(icon));
		return m_icons[subLeagueIndex];
	}

	public static string ToRomanNumeral(int number)
	{
		string numeral = "";
		// Greedy, largest value first: 14 gives "X" then "IV", so "XIV". Zero or a negative number
		// gives "".
		for (int i = 0; i < s_romanValues.Length; i++)
		{
			while (number >= s_romanValues[i])
			{
				numeral += s_romanSymbols[i];
				number -= s_romanValues[i];
			}
		}
		return numeral;
	}
}
