/*
 * Each UpdateWideBanner call shows the next image and link and wraps around; the index starts at
 * -1, so the first call uses entry 0.
 */
using UnityEngine;

public class CrossPromotionManager : MonoBehaviour
{
	public PromoBannerBase wideBanner;
	public string[] imageUrls;
	public string[] gameUrls;

	private int promotionIndex = -1;

	public void UpdateWideBanner()
	{
		promotionIndex = (promotionIndex + 1) % imageUrls.Length;
		wideBanner.StartCoroutine(wideBanner.LoadTexture(imageUrls[promotionIndex], gameUrls[promotionIndex]));
	}
}
