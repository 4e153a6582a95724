/*
 * Builds a Rect centred on a RectTransform's world position, sized by rect size times lossyScale.
 */
using UnityEngine;

public static class RectTransformExtension
{
    public static Rect RectTransformToScreenSpace(this RectTransform transform)
    {
        Vector2 size = Vector2.Scale(transform.rect.size, transform.lossyScale);
        return new Rect((Vector2)transform.position - (size * 0.5f), size);
    }
}
