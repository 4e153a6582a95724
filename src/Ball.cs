/*
 * A component that exposes the Pitch set in its serialized field, read-only.
 */
using UnityEngine;

public class Ball : MonoBehaviour
{
    [SerializeField] private Pitch m_pitch;

    public Pitch Pitch { get { return m_pitch; } }
}
