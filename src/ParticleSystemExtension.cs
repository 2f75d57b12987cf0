/*
 * Extension methods that read and write a ParticleSystem's emission and shape settings.
 */
using UnityEngine;

public static class ParticleSystemExtension
{
    public static void EnableEmission(this ParticleSystem particleSystem, bool enabled)
    {
        // Setting a property on this module struct applies it to the particle system, so no
        // assignment back is needed.
        var emissionModule = particleSystem.emission;
        emissionModule.enabled = enabled;
    }

    public static float GetEmissionRate(this ParticleSystem particleSystem)
    {
        // Only constantMax, the upper constant of the rate curve, is read.
        return particleSystem.emission.rate.constantMax;
    }

    public static void SetEmissionRate(this ParticleSystem particleSystem, float emissionRate)
    {
        var emissionModule = particleSystem.emission;
        // The curve is a struct copy, so it must be assigned back after constantMax changes.
        var minMaxCurve = emissionModule.rate;
        minMaxCurve.constantMax = emissionRate;
        emissionModule.rate = minMaxCurve;
    }

    public static float GetShapeRadius(this ParticleSystem particleSystem)
    {
        return particleSystem.shape.radius;
    }

    public static void SetShapeRadius(this ParticleSystem particleSystem, float radius)
    {
        var shapeModule = particleSystem.shape;
        shapeModule.radius = radius;
    }
}
