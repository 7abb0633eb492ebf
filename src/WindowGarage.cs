/*
 * Vehicle selection and purchase screen. vehicleIndex starts from the saved vehicle type and picks
 * the entry in GameManager.vehicles by its enum name, and every refresh rebuilds the title,
 * sprite, paging buttons, the four upgrade rows and the lock and purchase controls from that
 * entry. Buying a vehicle unlocks it and updates achievements and the leaderboard, and Start saves
 * the chosen type before loading the level.
 */
using UnityEngine;
using UnityEngine.UI;

public class WindowGarage : NavigationElement {
	public static readonly string Tag = "WindowGarage";

	public Button buttonPrev;
	public Button buttonNext;
	public Text textTitle;
	public Image imageVehicle;
	public UpgradeItem upgradableEngine;
	public UpgradeItem upgradableSuspension;
	public UpgradeItem upgradableTires;
	public UpgradeItem upgradableControl;
	public GameObject buttonPurchase;
	public GameObject imageLock;
	public Button buttonStart;
	public Text textCost;
	public Sprite[] vehicleSprites;

	int vehicleIndex;

	/// <summary>
	/// This is the page count, and Next is disabled at index vehicles - 1.
	/// </summary>
	public int vehicles = 6;

	public override void OnNavigatedTo(params object[] args) {
		AdMobManager.HideBannerAd();
		AndroidGoogleAnalytics.instance.SendView("Garage");

		vehicleIndex = (int) GameManager.vehicleType;
		UpdateUI();
	}

	public override void OnNavigatedFrom() {
		AdMobManager.HideBannerAd();
	}

	public void OnPageIncremented(int increment) {
		// The index is not clamped here; the Prev and Next interactable flags set in UpdateUI are
		// what keep it between 0 and vehicles - 1.
		vehicleIndex += increment;
		UpdateUI();
	}

	public void OnVehiclePurchase() {
		VehicleData vehicle = GetVehicle();
		int cost = vehicle.cost;
		if (GameManager.coins >= cost) {
			vehicle.unlocked = true;

			// Vehicle master is reported only once no vehicle in GameManager.vehicles is still
			// locked, counting the one just unlocked.
			bool maxedOut = true;
			foreach (VehicleData vehicleData in GameManager.vehicles.Values) {
				if (!vehicleData.unlocked) {
					maxedOut = false;
					break;
				}
			}
			if (maxedOut) {
				GPGameServiceManager.ReportAchievement(GameManager.achievementVehicleMaster);
			}
			GPGameServiceManager.IncrementAchievement(GameManager.achievementVehicleCollector1, 1);
			GPGameServiceManager.IncrementAchievement(GameManager.achievementVehicleCollector2, 1);
			GPGameServiceManager.IncrementAchievement(GameManager.achievementVehicleCollector3, 1);

			int score = 0;
			foreach (VehicleData vehicleData in GameManager.vehicles.Values) {
				if (vehicleData.unlocked) {
					score += vehicleData.GetScore();
				}
			}
			GPGameServiceManager.SubmitScore(GameManager.leaderboardVehicleScore, score);

			StorageManager.AddCoins(-cost);
			StorageManager.SaveVehicle(vehicle.type.ToString());
			StorageManager.Save();
			// The upgrade rows are set up again because their buttons are interactable only for
			// unlocked vehicles.
			UpdateUpgrades();
			UpdateButtons();
		} else {
			navigationManager.Navigate(WindowShop.Tag);
		}
	}

	public void OnStartClick() {
		// The vehicle on screen is stored as the chosen type and saved before the level loads.
		StorageManager.SetVehicleType((VehicleType) vehicleIndex);
		StorageManager.Save();
		
		GameManager.LoadLevel();
	}

	void UpdateUI() {
		VehicleData vehicle = GetVehicle();
		textTitle.text = vehicle.displayName;
		// Sprites are indexed by the numeric value of the vehicle's type.
		imageVehicle.sprite = vehicleSprites[(int) vehicle.type];
		buttonPrev.interactable = vehicleIndex > 0;
		buttonNext.interactable = vehicleIndex < vehicles - 1;
		UpdateUpgrades();
		UpdateButtons();
	}

	void UpdateUpgrades() {
		VehicleData vehicle = GetVehicle();
		upgradableEngine.Initialize(navigationManager, vehicle);
		upgradableSuspension.Initialize(navigationManager, vehicle);
		upgradableTires.Initialize(navigationManager, vehicle);
		upgradableControl.Initialize(navigationManager, vehicle);
	}

	void UpdateButtons() {
		VehicleData vehicle = GetVehicle();
		buttonPurchase.SetActive(!vehicle.unlocked);
		imageLock.SetActive(!vehicle.unlocked);
		textCost.text = GameHelper.FormatCurrency(vehicle.cost);
		buttonStart.interactable = vehicle.unlocked;
	}

	VehicleData GetVehicle() {
		return GameManager.vehicles[((VehicleType) vehicleIndex).ToString()];
	}
}
