/*
 * Copies a ComingSoonBannerInfo's title and message into the banner's two text fields.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIComingSoonBanner : MonoBehaviour
{
	public Text TitleText;
	public Text MessageText;
	
	public void Init(ComingSoonBannerInfo banner)
	{
		TitleText.text = banner.Title;
		MessageText.text = banner.Message;
	}
}
