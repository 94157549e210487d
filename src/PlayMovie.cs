/*
 * Holds only a delay setting, two seconds by default, and has no behaviour.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayMovie : MonoBehaviour {

    public float delay = 2f; 
}
