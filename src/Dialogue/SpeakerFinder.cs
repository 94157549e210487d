using UnityEngine;

public class SpeakerFinder
{
    public static readonly SpeakerFinder main = new SpeakerFinder();

    // The scene's speaker for the character, or null when it has none.
    public Speaker Find(string character)
    {
        foreach (Speaker speaker in Object.FindObjectsOfType<Speaker>())
        {
            if (speaker.character == character)
            {
                return speaker;
            }
        }
        return null;
    }

    // The scene's speaker for the character, or a new one when it has none.
    public Speaker FindSpeaker(string character)
    {
        Speaker found = Find(character);
        if (found)
        {
            return found;
        }
        Speaker made = new GameObject("Speaker " + character).AddComponent<Speaker>();
        made.character = character;
        return made;
    }
}
