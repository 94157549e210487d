/*
 * Component holding a glow intensity, 1 unless set.
 */
using UnityEngine;

public class GlowingObject : MonoBehaviour
{
    public float intensity = 1f;
}
