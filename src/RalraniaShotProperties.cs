/*
 * A Unity asset describing one shot's look: background, fog, two lighting colours, darkening and
 * bust overrides.
 */
using UnityEngine;

public class RalraniaShotProperties : ScriptableObject
{
    public Sprite background;
    public bool showFog;
    public Color topLighting;
    public Color bottomLighting;
    public float darkenAmount;
    public RalraniaBustOverrides bustOverrides;
}
