/*
 * Refreshes a UI text every frame with GameManager's coin count, formatted as currency.
 */
using UnityEngine;
using UnityEngine.UI;

public class CoinUpdater : MonoBehaviour {
    public Text textCoin;

    private void Update() {
        textCoin.text = GameHelper.FormatCurrency(GameManager.coins);
    }
}
