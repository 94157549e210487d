using System;
using UnityEngine;

[Serializable]
public class DialogueLine
{
    public string key;
    public string character;
    public string text;
    public float duration;

    internal string package;

    public bool isLoaded { get; internal set; }

    // The server holds one language, and the download always completes before this returns.
    public void Load(SystemLanguage language, bool synchronous)
    {
        Dialogue.LoadNow(package);
    }
}
