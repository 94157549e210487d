using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class SetAudioPitch : MonoBehaviour {
    public float pitch = 1f;

	// Update is called once per frame
	void Update () {
        // Reapplied every frame, so inspector or animation changes to pitch take effect live.
        GetComponent<AudioSource>().pitch = pitch;
	}
}
