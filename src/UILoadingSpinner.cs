/*
 * Hide deactivates the spinner's whole GameObject.
 */
using UnityEngine;

public class UILoadingSpinner : MonoBehaviour
{
	public void Hide()
	{
		gameObject.SetActive(false);
	}
}
