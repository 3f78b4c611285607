/*
 * Two enums: rendering quality tiers numbered from zero, and tone-mapping choices, Linear or ACES.
 */
using UnityEngine;

namespace BeautifyEffect
{
    public enum BEAUTIFY_QUALITY
    {
        BestQuality = 0,
        BestPerformance = 1,
        Basic = 2
    }

    public enum BEAUTIFY_TMO
    {
        Linear = 0,
        ACES = 10
    }
} 
