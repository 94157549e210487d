/*
 * Fades a sprite's alpha over time on AsyncHelper; each step copies the color and changes only
 * alpha, so the tint stays.
 */
using UnityEngine;

namespace NightTools.Core
{
    public static class SpriteRendererExtensions
    {
        public static void Fade(this SpriteRenderer sprite, float alpha, float time)
        {
            AsyncHelper.StartCoroutine(Fader.Run(sprite, "alpha", sprite.color.a, alpha, time, a =>
            {
                Color c = sprite.color;
                c.a = a;
                sprite.color = c;
            }));
        }
    }
}
