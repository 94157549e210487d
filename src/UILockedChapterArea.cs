/*
 * Clones a text prototype once per locked chapter, numbered from firstChapterNumber, then hides
 * the prototype. For example, lockedCount 2 and firstChapterNumber 4 give "Chapter 4 - Coming
 * soon" and "Chapter 5 - Coming soon".
 */
using UnityEngine;
using UnityEngine.UI;

public class UILockedChapterArea : MonoBehaviour
{
	public Text LockedTextPrototype;
	
	public void Init(int lockedCount, int firstChapterNumber)
	{
		for(int i = 0; i < lockedCount; i++)
		{
			var text = Instantiate(LockedTextPrototype);
			text.transform.SetParent(LockedTextPrototype.transform.parent, false);
			text.text = "Chapter " + (firstChapterNumber + i) + " - Coming soon";
		}
		LockedTextPrototype.gameObject.SetActive(false);
	}
}
