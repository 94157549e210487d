/*
 * Shows a product's title and, on tap, passes its productID to onPurchase.
 */
using System;

using UnityEngine;
using UnityEngine.UI;

using VelveZo.InAppPurchases;

public class UIStoreItem : MonoBehaviour
{
	public Text TitleText;
	public Button Button;
	
	public void Init(ProductInfo productInfo, Action<string> onPurchase)
	{
		TitleText.text = productInfo.title;
		Button.onClick.AddListener(() => onPurchase(productInfo.productID));
	}
}
