/*
 * Asset that holds the three tooltip style prefabs and the helper prefab for the tooltip manager.
 */
using UnityEngine;

[CreateAssetMenu]
internal class TooltipDefinitions : ScriptableObject
{
	public GameObject m_singleLinePrefab;

	public GameObject m_multiLinePrefab;

	public GameObject m_largeMultiLinePrefab;

	public TooltipHelper m_tooltipHelperPrefab;
}
