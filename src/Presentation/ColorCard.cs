/*
 * Fades the card's alpha after an optional delay; both public methods return the coroutine for the
 * caller to run.
 */
using NightTools.Core;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A full-screen black card over the picture, made on demand as the object "ColorCard".
/// </summary>
public static class ColorCard
{
    static Image _card;

    public static IEnumerator FadeToBlack(float time)
    {
        return Fade(1f, time, 0f);
    }

    public static IEnumerator FadeToPicture(float time, float delay)
    {
        return Fade(0f, time, delay);
    }

    static IEnumerator Fade(float alpha, float time, float delay)
    {
        if (delay > 0f)
        {
            yield return new WaitForSeconds(delay);
        }
        // Also true when the card was destroyed, so a new one is made, starting as transparent
        // black.
        if (!_card)
        {
            _card = new GameObject("ColorCard").AddComponent<Image>();
            _card.color = new Color(0f, 0f, 0f, 0f);
        }
        // The fade starts from the card's current alpha, so FadeToPicture after FadeToBlack goes
        // from 1 to 0.
        Image card = _card;
        yield return Fader.Run(card, "alpha", card.color.a, alpha, time, a =>
        {
            Color c = card.color;
            c.a = a;
            card.color = c;
        });
    }
}
