/*
 * Three enums for camera shake: how the amplitude varies over time, how it varies with distance,
 * and whether position or rotation shakes.
 */
using UnityEngine;

namespace BrateLor.ParticleSystems.Demos
{
    public enum CameraShakeAmplitudeCurve
    {
        Constant,
        FadeInOut25,
        FadeInOut50,
        FadeInOut75
    }
    public enum CameraShakeAmplitudeOverDistanceCurve
    {
        Constant,
        LinearFadeIn,
        LinearFadeOut
    }
    public enum CameraShakeTarget
    {
        Position,
        Rotation
    } 
}
