using UnityEngine;

namespace Host
{
    /// <summary>The play field: the play screen and its HUD, the game's play managers (on Scene.Game), the prefabs.</summary>
    internal static class Play
    {
        internal static GameObject playScreen, background;
        internal static Transform sceneryAnchor;

        internal static void Build()
        {
            playScreen = Kit.Node(Scene.UI, "PlayScreen");
            background = Kit.Node(Scene.UI, "Background");
            sceneryAnchor = Kit.Node(Scene.UI, "SceneryAnchor").transform;
        }
    }
}
