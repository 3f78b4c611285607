/*
 * Named strength presets spaced by tens, with Custom set far apart at 999.
 */
using UnityEngine;

namespace BeautifyEffect
{
    public enum BEAUTIFY_PRESET
    {
        Soft = 10,
        Medium = 20,
        Strong = 30,
        Exaggerated = 40,
        Custom = 999
    }
} 
