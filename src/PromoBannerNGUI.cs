/*
 * Downloads a promo image as a coroutine, always storing the game link first, and shows the
 * texture on the NGUI texture only when the download has no error and yields a texture, using a
 * material copy or a new unlit transparent one so the original material is left as it was.
 */
using System.Collections;
using UnityEngine;

public class PromoBannerNGUI : PromoBannerBase
{
	public UITexture uiTexture;

	private Material mat;

	private Texture2D tex;

	public override IEnumerator LoadTexture(string imageUrl, string gameUrl)
	{
		this.gameUrl = gameUrl;
		WWW www = new WWW(imageUrl);
		yield return www;
		tex = www.texture;
		if (string.IsNullOrEmpty(www.error) && tex != null)
		{
			if (uiTexture.material == null)
			{
				mat = new Material(Shader.Find("Unlit/Transparent"));
			}
			else
			{
				mat = new Material(uiTexture.material);
			}
			uiTexture.material = mat;
			mat.mainTexture = tex;
		}
		www.Dispose();
	}
}
