/*
 * Lens flare styles (ghosting, anamorphic or both) and a basic or complex tweak mode.
 */
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
    public enum LensflareStyle34
    {
        Ghosting = 0,
        Anamorphic = 1,
        Combined = 2
    }

    public enum TweakMode34
    {
        Basic,
        Complex
    }
}
