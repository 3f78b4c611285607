/*
 * The game's phases, from NONE through build and attack to the post-wave summary.
 */
using UnityEngine;

public enum WavePhase
{
    NONE,
    BUILD,
    ATTACK,
    POSTWAVE
}
