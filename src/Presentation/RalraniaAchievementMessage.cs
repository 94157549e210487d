using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The message on the "Achievement UI Canvas"; the object removes itself after its lifetime.
/// </summary>
public class RalraniaAchievementMessage : MonoBehaviour
{
    public Text Text;
    public float lifetime = 3f;

    void Start()
    {
        StartCoroutine(Close());
    }

    IEnumerator Close()
    {
        yield return new WaitForSeconds(lifetime);
        Destroy(gameObject);
    }

    public void SetText(string text)
    {
        Text.text = text;
    }
}
