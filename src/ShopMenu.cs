using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shop screen for the full-game unlock. Purchase and restore pass silently when no InAppPurchase
/// object is present.
/// </summary>
public class ShopMenu : MonoBehaviour {
	public GameObject purchaseButton;
	public GameObject purchaseText;
	public GameObject description;
	public double price;
	public Text priceText;

	public GameObject restoreButton;

	// Use this for initialization
	void Start () {
		// find IAP script
		InAppPurchase inAppPurchase = (InAppPurchase)GameObject.FindObjectOfType(typeof(InAppPurchase));
		if(inAppPurchase != null && inAppPurchase.HasPurchasedGameUnlock()) {
			// already bought it
			if(purchaseButton != null) {
				purchaseButton.SetActive(false);
				description.SetActive(false);
			}

			if(purchaseText != null) {
				purchaseText.SetActive(true);
			}
		}

		priceText.text = "Purchase the full game with unlimited access to customisation and secret cars.\n\nBanners and full screen adds will also be removed.";

		// Restore is always hidden here.
		restoreButton.SetActive(false);
	}
	
	// Update is called once per frame
	void Update () {
	}

	public void PurchaseRemoveAds() {
		// tell IAP to purchase ad removal
		InAppPurchase inAppPurchase = (InAppPurchase)GameObject.FindObjectOfType(typeof(InAppPurchase));
		if(inAppPurchase != null) {
			inAppPurchase.PurchaseGameUnlock();
		}
	}

	public void RestoreTransactions() {
		// tell IAP to restore transactions
		InAppPurchase inAppPurchase = (InAppPurchase)GameObject.FindObjectOfType(typeof(InAppPurchase));
		if(inAppPurchase != null) {
			inAppPurchase.RestorePurchases();
		}

	}

	public void MainMenu() {
		// go to the main menu
		Application.LoadLevel("FrontEnd");
	}
}
