/*
 * Starts fades of an AudioSource's volume or pitch as coroutines on AsyncHelper, so the caller
 * does not wait; each fade begins at the current value and reaches the target over time.
 */
using UnityEngine;

namespace NightTools.Core
{
    public static class AudioSourceExtensions
    {
        // Fades from the current volume.
        public static void Fade(this AudioSource source, float volume, float time)
        {
            AsyncHelper.StartCoroutine(Fader.Run(source, "volume", source.volume, volume, time, v => source.volume = v));
        }

        // A negative pitch keeps the current one.
        public static void FadePitch(this AudioSource source, float pitch, float time)
        {
            if (pitch >= 0f)
            {
                AsyncHelper.StartCoroutine(Fader.Run(source, "pitch", source.pitch, pitch, time, p => source.pitch = p));
            }
        }
    }
}
