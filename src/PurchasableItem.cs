/*
 * Fills one shop row from the product registered under uniqueId with its name, its coin amount or
 * description, its price, an optional save badge, and either normal or purchased content depending
 * on ownership. Initialize must run before OnPurchase does anything, because Initialize is the
 * only place the product is looked up and cached.
 */
using UnityEngine;
using UnityEngine.UI;

public class PurchasableItem : MonoBehaviour {
	public string uniqueId;
	public Text textName;
	public Text textValue;
	public Text textPrice;
	public Text textSave;
	public GameObject saveObject;
	public GameObject contentNormal;
	public GameObject contentPurchased;

	PurchasableProduct purchasableProduct;
	RectTransform priceTransform;

	public void Initialize() {
		if (purchasableProduct == null) {
			purchasableProduct = GameManager.purchasableProducts[uniqueId];
		}

		bool consumable = purchasableProduct.type == ProductType.Consumable;
		bool valid = !string.IsNullOrEmpty(purchasableProduct.save);
		bool owned = purchasableProduct.IsOwned();

		textName.text = purchasableProduct.name;
		// Consumables show their coin amount; every other product type shows its description
		// instead.
		textValue.text = consumable ? string.Format("{0} coins", GameHelper.FormatCurrency(purchasableProduct.value)) : purchasableProduct.description;
		textPrice.text = purchasableProduct.GetFormattedPrice();
		saveObject.SetActive(valid);

		if (priceTransform == null) {
			priceTransform = textPrice.GetComponent<RectTransform>();
		}
		// A non-empty save text shows the badge and moves the price 14 units right to make room;
		// otherwise the price goes back to x 0, so repeated calls never shift it further.
		if (valid) {
			textSave.text = purchasableProduct.save;
			priceTransform.localPosition = new Vector3(14, priceTransform.localPosition.y, priceTransform.localPosition.z);
		} else {
			priceTransform.localPosition = new Vector3(0, priceTransform.localPosition.y, priceTransform.localPosition.z);
		}

		contentNormal.SetActive(!owned);
		contentPurchased.SetActive(owned);
	}

	public void OnPurchase() {
		if (purchasableProduct == null) {
			return;
		}
		purchasableProduct.Purchase();
	}
}
