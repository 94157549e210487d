using UnityEngine;

public static class ThoughtBubble
{
    static float _spawnTime = -1f;

    // True for half a second after a thought bubble spawned.
    public static bool wasSpawnedRecently
    {
        get
        {
            float age = Time.time - _spawnTime;
            return _spawnTime >= 0f && age >= 0f && age < 0.5f;
        }
    }

    public static void Spawn()
    {
        _spawnTime = Time.time;
    }
}
