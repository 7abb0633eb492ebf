/*
 * Drives one upgrade row for a vehicle: Initialize binds the vehicle, UpdateUI lights one toggle
 * per level and shows either the next cost or a maxed-out panel, and OnUpgradeClick spends coins
 * to raise one stat. Which stat is read and written depends on upgradeType, so GetLevel and the
 * switch in OnUpgradeClick must cover the same cases. Each upgrade also advances achievements and
 * resubmits the vehicle leaderboard score before saving.
 */
using UnityEngine;
using UnityEngine.UI;

public class UpgradeItem : MonoBehaviour {
	public UpgradeType upgradeType;
	public int[] upgradeCosts;
	public Toggle[] toggles;
	public GameObject contentUpgradable;
	public GameObject contentMaxedOut;
	public Text upgradeText;
	public Button buttonUpgrade;

	NavigationManager navigationManager;
	VehicleData vehicle;

	public int maxLevel = 15;

	public void Initialize(NavigationManager navigationManager, VehicleData vehicle) {
		this.navigationManager = navigationManager;
		this.vehicle = vehicle;

		UpdateUI();
	}

	public void OnUpgradeClick() {
		// The cost is read before the level is raised, so at level 3 it is upgradeCosts[4].
		int cost = GetUpgradeCost();
		if (CanUpgrade(cost)) {
			// Each stat feeds three achievement tiers, and each tier advances by one step per
			// upgrade.
			switch (upgradeType) {
			case UpgradeType.Engine:
				vehicle.engineLevel++;
				GPGameServiceManager.IncrementAchievement(GameManager.achievementEngineSpecialist1, 1);
				GPGameServiceManager.IncrementAchievement(GameManager.achievementEngineSpecialist2, 1);
				GPGameServiceManager.IncrementAchievement(GameManager.achievementEngineSpecialist3, 1);
				break;
			case UpgradeType.Suspension:
				vehicle.suspensionLevel++;
				GPGameServiceManager.IncrementAchievement(GameManager.achievementSuspensionSpecialist1, 1);
				GPGameServiceManager.IncrementAchievement(GameManager.achievementSuspensionSpecialist2, 1);
				GPGameServiceManager.IncrementAchievement(GameManager.achievementSuspensionSpecialist3, 1);
				break;
			case UpgradeType.Tires:
				vehicle.tiresLevel++;
				GPGameServiceManager.IncrementAchievement(GameManager.achievementTireSpecialist1, 1);
				GPGameServiceManager.IncrementAchievement(GameManager.achievementTireSpecialist2, 1);
				GPGameServiceManager.IncrementAchievement(GameManager.achievementTireSpecialist3, 1);
				break;
			case UpgradeType.Control:
				vehicle.controlLevel++;
				GPGameServiceManager.IncrementAchievement(GameManager.achievementControlSpecialist1, 1);
				GPGameServiceManager.IncrementAchievement(GameManager.achievementControlSpecialist2, 1);
				GPGameServiceManager.IncrementAchievement(GameManager.achievementControlSpecialist3, 1);
				break;
			}

			// Tuning master is reported only when all four stats of this vehicle sit exactly at
			// maxLevel after this upgrade.
			if (vehicle.engineLevel == maxLevel && vehicle.suspensionLevel == maxLevel && vehicle.tiresLevel == maxLevel && vehicle.controlLevel == maxLevel) {
				GPGameServiceManager.ReportAchievement(GameManager.achievementTuningMaster);
			}

			// The leaderboard score is the sum of GetScore over every unlocked vehicle, not just
			// this one.
			int score = 0;
			foreach (VehicleData vehicleData in GameManager.vehicles.Values) {
				if (vehicleData.unlocked) {
					score += vehicleData.GetScore();
				}
			}
			GPGameServiceManager.SubmitScore(GameManager.leaderboardVehicleScore, score);

			// Coins are deducted and the vehicle and store are saved before the row is redrawn
			// with the new level.
			StorageManager.AddCoins(-cost);
			StorageManager.SaveVehicle(vehicle.type.ToString());
			StorageManager.Save();
			UpdateUI();
		} else {
			// Without enough coins, the shop opens instead.
			navigationManager.Navigate(WindowShop.Tag);
		}
	}

	bool CanUpgrade(int upgradeCost) {
		return GameManager.coins >= upgradeCost;
	}

	void UpdateUI() {
		int currentLevel = GetLevel();
		for (int i = 0; i < toggles.Length; i++) {
			// Toggle i is on for every i up to the level, so level 0 lights the first toggle and
			// level 3 lights four.
			toggles[i].isOn = i <= currentLevel;
		}

		bool upgradable = currentLevel < maxLevel;
		contentUpgradable.SetActive(upgradable);
		contentMaxedOut.SetActive(!upgradable);

		if (upgradable) {
			upgradeText.text = GameHelper.FormatCurrency(GetUpgradeCost());
		}

		buttonUpgrade.interactable = vehicle.unlocked;
	}

	int GetLevel() {
		switch (upgradeType) {
		case UpgradeType.Engine:
			return vehicle.engineLevel;
		case UpgradeType.Suspension:
			return vehicle.suspensionLevel;
		case UpgradeType.Tires:
			return vehicle.tiresLevel;
		case UpgradeType.Control:
			return vehicle.controlLevel;
		}
		// Types not matched above fall back to level 1.
		return 1;
	}

	int GetUpgradeCost() {
		return upgradeCosts[GetLevel() + 1];
	}
}
