/*
 * Binds a Toggle to a named global flag, loading the flag on enable and storing each change back.
 */
using UnityEngine;
using UnityEngine.UI;


public class FlagToggle : MonoBehaviour {

	[GlobalVariableBool]
	public string flag = string.Empty;

	void Awake () {
		GetComponent<Toggle> ().onValueChanged.AddListener (OnToggle);
	}

	void OnEnable () {
		GetComponent<Toggle> ().isOn = GlobalVariableManager.main.GetFlag (flag);
	}

	public void OnToggle (bool on) {
		GlobalVariableManager.main.SetFlag (flag, on);
	}

}
