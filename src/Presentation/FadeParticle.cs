using NightTools.Core;
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(ParticleSystem))]
public class FadeParticle : MonoBehaviour
{
    float _baseRate = -1f;

    // Percentages are of the emission rate the system had at its first fade.
    public IEnumerator FadeEmission(float targetPercent, float time)
    {
        ParticleSystem particles = GetComponent<ParticleSystem>();
        if (_baseRate < 0f)
        {
            _baseRate = particles.emissionRate;
        }
        yield return Fader.Run(particles, "rate", particles.emissionRate, targetPercent * _baseRate, time, r => particles.emissionRate = r);
    }
}
