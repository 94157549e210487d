/*
 * Downloads dialogue packages as JSON from the bundle server's OdrUrl plus the package name and
 * keeps their lines in a table by package, then by key. Read updates lines already known in place,
 * so a DialogueLine that GetLine returned earlier gets the new text on reload. UnloadPackage only
 * empties text and clears isLoaded, and GetLine still finds the objects and keys.
 */
using NightTools.AssetBundleManagement;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using UnityEngine;

/// <summary>
/// Dialogue packages downloaded from the bundle server, with their lines by key.
/// </summary>
public static class Dialogue
{
    [Serializable]
    public class Package
    {
        public List<DialogueLine> lines;
    }

    /// <summary>
    /// Package name to its lines by key; Read adds entries and nothing here removes them.
    /// </summary>
    static readonly Dictionary<string, Dictionary<string, DialogueLine>> _packages = new Dictionary<string, Dictionary<string, DialogueLine>>();

    public static IEnumerator LoadPackage(string packageName, bool async)
    {
        WWW www = new WWW(AssetBundleManifestSingleton.instance.OdrUrl + packageName);
        // Either way Read waits for the download; without async it blocks the caller until the
        // data is there.
        if (async)
        {
            yield return www;
        }
        Read(packageName, www);
    }

    // The lines keep their keys; their text is dropped until loaded again.
    public static IEnumerator UnloadPackage(string packageName, bool async)
    {
        Dictionary<string, DialogueLine> lines;
        if (_packages.TryGetValue(packageName, out lines))
        {
            foreach (DialogueLine line in lines.Values)
            {
                line.text = null;
                line.isLoaded = false;
            }
        }
        yield break;
    }

    public static DialogueLine GetLine(string package, string key)
    {
        Dictionary<string, DialogueLine> lines;
        DialogueLine line;
        // null when either the package or the key is unknown; an unloaded line is still returned,
        // with null text.
        return _packages.TryGetValue(package, out lines) && lines.TryGetValue(key, out line) ? line : null;
    }

    // Downloads the package, blocking until it arrives.
    internal static void LoadNow(string packageName)
    {
        Read(packageName, new WWW(AssetBundleManifestSingleton.instance.OdrUrl + packageName));
    }

    // Waits (blocking) for the download if needed, then stores the lines, updating the ones known.
    static void Read(string packageName, WWW www)
    {
        while (!www.isDone)
        {
            Thread.Sleep(1);
        }
        bool failed = !string.IsNullOrEmpty(www.error);
        string text = failed ? www.error : www.text;
        www.Dispose();
        // A failed download stores nothing and leaves any lines from an earlier load as they were.
        if (failed)
        {
            Debug.LogError("Dialogue package '" + packageName + "' could not be loaded: " + text);
            return;
        }
        Package package = JsonUtility.FromJson<Package>(text);
        Dictionary<string, DialogueLine> lines;
        if (!_packages.TryGetValue(packageName, out lines))
        {
            _packages[packageName] = lines = new Dictionary<string, DialogueLine>();
        }
        foreach (DialogueLine loaded in package.lines)
        {
            DialogueLine line;
            // A key seen for the first time keeps the parsed object itself; later loads copy into
            // the stored one, and lines missing from a new download keep their old fields.
            if (!lines.TryGetValue(loaded.key, out line))
            {
                lines[loaded.key] = line = loaded;
            }
            line.package = packageName;
            line.character = loaded.character;
            line.text = loaded.text;
            line.duration = loaded.duration;
            line.isLoaded = true;
        }
    }
}
