/*
 * Message dialog whose first two navigation arguments become the title and the description; an
 * argument that is not a string leaves its text null.
 */
using UnityEngine;
using UnityEngine.UI;

public class WindowInformation : NavigationElement {
	public static readonly string Tag = "WindowInformation";

	public Text textTitle;
	public Text textDescription;

	public override void OnNavigatedTo(params object[] args) {
		AndroidGoogleAnalytics.instance.SendView("Information");

		textTitle.text = args[0] as string;
		textDescription.text = args[1] as string;
	}
}
