// Host API, UI part: what a canvas and the imported art do (rebuild a graphic's mesh, placeholder
// sprites), and readers of what was drawn or played.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace EngineHost
{
    public static partial class Host
    {
        // Rebuilds the graphic's mesh as its canvas would and returns it.
        public static VertexHelper Rebuild(Graphic graphic)
        {
            VertexHelper vh = new VertexHelper();
            graphic.Rebuild(vh);
            return vh;
        }

        public static IReadOnlyList<Vector3> Vertices(VertexHelper vh) { return vh.m_Positions; }
        public static IReadOnlyList<Vector2> Uvs(VertexHelper vh) { return vh.m_Uv0S; }
        public static IReadOnlyList<int> Indices(VertexHelper vh) { return vh.m_Indices; }

        // A blank sprite named after what it shows.
        public static Sprite CreateSprite(string name) { return new Sprite(name); }

        // The labels GUI.Label drew in the last frame's OnGUI.
        public static IReadOnlyList<string> Labels { get { return GUI.s_Labels; } }

        // Clicks the button as a tap would: only an active, enabled, interactable one runs its OnClick.
        public static void Click(Button button)
        {
            if (button.isActiveAndEnabled && button.interactable) button.onClick.Invoke();
        }

        // The triggers set on the animator, in order.
        public static IReadOnlyList<string> Triggers(Animator animator) { return animator.m_Triggers; }
    }
}
