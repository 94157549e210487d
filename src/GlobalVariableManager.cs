/*
 * Keeps the game's flags, ints, floats and strings in four dictionaries by key, reached through
 * main, which is made empty on first use unless the setter replaced it. RalraniaGameController
 * sets it to the save's own instance, so changes land in the save data.
 */
using System.Collections.Generic;

/// <summary>
/// Variables shared by the whole game; the save keeps them.
/// </summary>
public class GlobalVariableManager
{
    private static GlobalVariableManager _main;

    public static GlobalVariableManager main
    {
        get
        {
            if (_main == null)
            {
                _main = new GlobalVariableManager();
            }
            return _main;
        }
        // Setting null makes the next read create a new, empty manager.
        set { _main = value; }
    }

    public Dictionary<string, bool> flags = new Dictionary<string, bool>();
    public Dictionary<string, int> ints = new Dictionary<string, int>();
    public Dictionary<string, float> floats = new Dictionary<string, float>();
    public Dictionary<string, string> strings = new Dictionary<string, string>();

    /// <summary>
    /// A missing key returns the type's default (false, 0, 0f or null) and is not added.
    /// </summary>
    private static T Get<T>(Dictionary<string, T> values, string key)
    {
        T value;
        values.TryGetValue(key, out value);
        return value;
    }

    public bool GetFlag(string key) { return Get(flags, key); }
    public void SetFlag(string key, bool value) { flags[key] = value; }
    public int GetInt(string key) { return Get(ints, key); }
    public void SetInt(string key, int value) { ints[key] = value; }
    public float GetFloat(string key) { return Get(floats, key); }
    public void SetFloat(string key, float value) { floats[key] = value; }
    public string GetString(string key) { return Get(strings, key); }
    public void SetString(string key, string value) { strings[key] = value; }
}
