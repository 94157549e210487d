/*
 * Measures loudness at the play position of the AudioSource on the same object.
 */
using System;
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class SampleAnalyzer : MonoBehaviour
{
    public int window = 256;

    // The RMS of the samples from the play position on; 0 when nothing plays.
    public float GetCurrentMagnitude()
    {
        AudioSource source = GetComponent<AudioSource>();
        AudioClip clip = source.clip;
        if (!source.isPlaying || clip == null)
        {
            return 0f;
        }
        // Frames stop at the clip's end: window 256, 1000 samples and position 900 give 100
        // frames, 200 values in stereo.
        int frames = Math.Min(window, clip.samples - source.timeSamples);
        if (frames <= 0)
        {
            return 0f;
        }
        // GetData fills channels interleaved, so the RMS takes every channel's values together.
        float[] data = new float[frames * clip.channels];
        clip.GetData(data, source.timeSamples);
        float sum = 0f;
        foreach (float s in data)
        {
            sum += s * s;
        }
        return (float)Math.Sqrt(sum / data.Length);
    }
}
