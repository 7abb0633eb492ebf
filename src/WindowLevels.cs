/*
 * Level-pack browser: levelIndex starts from the saved level type and selects a pack, and each
 * refresh shows that pack's fifteen levels, their stars, and an unlock button priced for the first
 * locked level. Page indicators are built once, on the first visit. Clicking a level saves the
 * pack and the level number, then moves on to the garage.
 */
using UnityEngine;
using UnityEngine.UI;

public class WindowLevels : NavigationElement {
	public static readonly string Tag = "WindowLevels";

	public LevelItem[] levelItems;
	public Button buttonPrev;
	public Button buttonNext;
	public Text textTitle;
	public ToggleGroup pager;
	public GameObject indicatorPrefab;
	public GameObject buttonUnlock;
	public Text textCost;
	public Text textStars;

	Toggle[] indicators;
	int levelIndex;
	LevelData firstUnlockable;

	public int levelPacks = 7;

	public override void OnNavigatedTo(params object[] args) {
		AdMobManager.HideBannerAd();
		AndroidGoogleAnalytics.instance.SendView("Levels");
		
		// Create page indicators
		if (indicators == null) {
			indicators = new Toggle[levelPacks];
			Transform pagerTransform = pager.transform;
			float spacing = 20f;
			// Indicators are centred on the pager: with 7 packs and spacing 20, the first sits 60
			// units left of centre and the last sits 60 units right.
			float x = pagerTransform.position.x - (levelPacks - 1) * spacing * 0.5f;
			for (int i = 0; i < levelPacks; i++) {
				var pos = new Vector3(x + i * spacing, pagerTransform.position.y, 0);
				var obj = Instantiate(indicatorPrefab, pos, Quaternion.identity) as GameObject;
				obj.transform.SetParent(pagerTransform);

				Toggle toggle = obj.GetComponent<Toggle>();
				toggle.group = pager;
				// Registering with the toggle group means that switching one indicator on lets the
				// group switch the others off.
				pager.RegisterToggle(toggle);

				indicators[i] = toggle;
			}
		}

		levelIndex = (int) GameManager.levelType;
		UpdateUI();
	}

	public override void OnNavigatedFrom() {
		AdMobManager.HideBannerAd();
	}

	public void OnLevelUnlock() {
		int cost = firstUnlockable.cost;
		if (GameManager.coins >= cost) {
			// firstUnlockable is set by the last UpdateLevels call; it is null when every level is
			// unlocked, and in that case the unlock button is hidden.
			firstUnlockable.unlocked = true;
			StorageManager.AddCoins(-cost);
			StorageManager.SaveLevel(firstUnlockable.type.ToString() + firstUnlockable.order.ToString());
			StorageManager.Save();
			UpdateLevels();
		} else {
			navigationManager.Navigate(WindowShop.Tag);
		}
	}

	public void OnLevelClick(int levelNumber) {
		StorageManager.SetLevelType((LevelType) levelIndex);
		StorageManager.Save();

		GameManager.levelNumber = levelNumber;
		navigationManager.Navigate(WindowGarage.Tag);
	}

	public void OnPageIncremented(int increment) {
		levelIndex += increment;
		UpdateUI();
	}

	void UpdateUI() {
		LevelType levelType = (LevelType) levelIndex;
		textTitle.text = GameManager.levelPacks[levelType.ToString()].displayName.ToUpper();
		
		buttonPrev.interactable = levelIndex > 0;
		buttonNext.interactable = levelIndex < levelPacks - 1;
		indicators[levelIndex].isOn = true;

		UpdateLevels();
	}

	void UpdateLevels() {
		int stars = 0;
		firstUnlockable = null;

		for (int i = 0; i < 15; i++) {
			// Each key joins the pack type name with the 1-based level number, running from 1 to
			// 15.
			string key = ((LevelType) levelIndex).ToString() + (i + 1);
			LevelData level = GameManager.levels[key];

			int levelStars = level.GetStars(level.reward);
			levelItems[i].Initialize(levelStars, level.unlocked);

			// Stars count only for unlocked levels, and the first locked level in order becomes
			// the unlock target.
			if (level.unlocked) {
				stars += levelStars;
			}
			else if (firstUnlockable == null) {
				firstUnlockable = level;
			}
		}

		bool hasFirstUnlockable = firstUnlockable != null;
		if (hasFirstUnlockable) {
			textCost.text = GameHelper.FormatCurrency(firstUnlockable.cost);
		}
		buttonUnlock.SetActive(hasFirstUnlockable);
		textStars.text = string.Format("{0} / 45", stars);
	}
}
