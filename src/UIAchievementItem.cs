/*
 * Fills an achievement row's text with its description, adding " (unlocked)" once it is unlocked.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIAchievementItem : MonoBehaviour
{
	public Text DescriptionText;
	
	public void Init(string description, bool isUnlocked)
	{
		DescriptionText.text = description + (isUnlocked ? " (unlocked)" : "");
	}
}
