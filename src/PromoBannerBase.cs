/*
 * Base class for banners that load an image per link; OnClick opens gameUrl only when it is
 * non-empty.
 */
using System.Collections;
using UnityEngine;

public abstract class PromoBannerBase : MonoBehaviour
{
	public string gameUrl;

	public abstract IEnumerator LoadTexture(string imageUrl, string gameUrl);

	public void OnClick()
	{
		if (!string.IsNullOrEmpty(gameUrl))
		{
			Application.OpenURL(gameUrl);
		}
	}
}
