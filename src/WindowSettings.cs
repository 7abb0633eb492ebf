/*
 * Settings window. On open it seeds both volume bars from GameManager and subscribes to their
 * changes, and each change sets the sound volume, stores it and saves at once. OnNavigatedFrom
 * removes both handlers, so repeated opens keep just one subscription per bar.
 */
using UnityEngine;

public class WindowSettings : NavigationElement {
	public static readonly string Tag = "WindowSettings";

	public IncrementalProgressBar sfxProgressBar;
	public IncrementalProgressBar musicProgressBar;

	public override void OnNavigatedTo(params object[] args) {
		AdMobManager.HideBannerAd();
		AndroidGoogleAnalytics.instance.SendView("Settings");

		sfxProgressBar.Initialize(GameManager.sfxVolume);
		musicProgressBar.Initialize(GameManager.musicVolume);

		sfxProgressBar.ValueChanged += sfxProgressBar_ValueChanged;
		musicProgressBar.ValueChanged += musicProgressBar_ValueChanged;
	}

	public override void OnNavigatedFrom() {
		sfxProgressBar.ValueChanged -= sfxProgressBar_ValueChanged;
		musicProgressBar.ValueChanged -= musicProgressBar_ValueChanged;

		AdMobManager.HideBannerAd();
	}

	void sfxProgressBar_ValueChanged(float value) {
		SoundManager.SetVolumeSFX(value);
		StorageManager.SetSfxVolume(value);
		// Saving inside the handler writes storage once per bar change.
		StorageManager.Save();
	}

	void musicProgressBar_ValueChanged(float value) {
		SoundManager.SetVolumeMusic(value);
		StorageManager.SetMusicVolume(value);
		StorageManager.Save();
	}
}
