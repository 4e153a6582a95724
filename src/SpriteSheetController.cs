/*
 * Animates a grid sprite sheet on this object's material by setting texture offset and scale from
 * a coroutine. The tile is picked from time since level load, not from a frame count. Without a
 * Renderer the component turns itself off.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SpriteSheetController : MonoBehaviour
{

    private Vector2 size;
    private Renderer objectRenderer;
    private bool animate = true;


    [SerializeField]
    private int uvTileX = 1;
    [SerializeField]
    private int uvTileY = 1;
    [SerializeField]
    private int fps = 10;

    int lastIndex = -1;

    // Use this for initialization
    void Start()
    {
        size = new Vector2(1.0f / uvTileX, 1.0f / uvTileY);

        objectRenderer = GetComponent<Renderer>();
        if (objectRenderer == null)
        {
            enabled = false;
            return;
        }

        StartCoroutine(AnimateSheet());
    }

    private IEnumerator AnimateSheet()
    {
        while (animate)
        {
            // With 4×2 tiles at 10 fps, 1.25 s gives 12 % 8 = 4, the first tile of the second row.
            int index = (int)(Time.timeSinceLevelLoad * fps) % (uvTileX * uvTileY);

            if (index != lastIndex) // Checking so we don't do extra work updating the offsets, every frame even if slow video
            {
                int uIndex = index % uvTileX;
                int vIndex = index / uvTileX;

                // V is flipped because texture V starts at the bottom, so row 0 is the top row.
                Vector2 texOffset = new Vector2(uIndex * size.x, 1.0f - size.y - vIndex * size.y);

                objectRenderer.material.SetTextureOffset("_MainTex", texOffset);
                objectRenderer.material.SetTextureScale("_MainTex", size);

                lastIndex = index;
            }
            yield return null;
        }
    }
}
