/*
 * Holds only a public Bounds box and has no behaviour of its own.
 */
using UnityEngine;

public class SpacialDefenseQuad
{
    public Bounds m_bounds;
}
