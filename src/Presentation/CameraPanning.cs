/*
 * Pans the object along x only, from its current x to a target over panTime; y and z stay, and
 * yielding the method waits for the pan.
 */
using NightTools.Core;
using System.Collections;
using UnityEngine;

public class CameraPanning : MonoBehaviour
{
    public bool IsPanningEnabled = true;
    public float panTime = 1f;

    public IEnumerator PanToXPosition(float xPos)
    {
        yield return Fader.Run(this, "x", transform.position.x, xPos, panTime, x =>
        {
            Vector3 p = transform.position;
            p.x = x;
            transform.position = p;
        });
    }
}
