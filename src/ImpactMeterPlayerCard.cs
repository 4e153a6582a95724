/*
 * Unity UI component that only exposes an Inspector-assigned player-name text field; its Start and
 * Update do nothing.
 */
using UnityEngine;
using TMPro;

public class ImpactMeterPlayerCard : MonoBehaviour
{
    /// <summary>
    /// Nothing in this class writes this text.
    /// </summary>
    [SerializeField] public TextMeshProUGUI m_playerName;
    
    void Start()
    {
    }
    
    void Update()
    {
    }
}
