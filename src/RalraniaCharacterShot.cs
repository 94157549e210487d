/*
 * A shot with a character Animator: animations cross-fade over 0.2 of normalized time, on layer 0
 * unless given, and triggers are set by name.
 */
using UnityEngine;

public class RalraniaCharacterShot : RalraniaShot
{
    public Animator CharacterAnimator;

    public void PlayCharacterAnimation(string anim)
    {
        this.PlayCharacterAnimation(0, anim);
    }

    public void PlayCharacterAnimation(int layer, string anim)
    {
        this.CharacterAnimator.CrossFade(anim, 0.2f, layer);
    }

    public void TriggerCharacterAnimation(string trigger)
    {
        this.CharacterAnimator.SetTrigger(trigger);
    }
}
