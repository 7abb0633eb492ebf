// The "Menu" scene: the NavigationManager (back stack, landing WindowMenu, quit dialog WindowQuit)
// with every menu window and dialog and its UI parts, the coin counter and the promo-code validator.
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public static class MenuScene
{
    /// <summary>
    /// Builds the header with its coin text, then the NavigationManager and its ten elements, then
    /// the promo-code validator. Every element starts inactive until the manager opens it.
    /// </summary>
    public static void Build()
    {
        GameObject header = new GameObject("Header");
        // The coin text starts empty, so Host.Show prints no line for it until something writes a
        // value.
        header.AddComponent<CoinUpdater>().textCoin = SceneKit.Label(header.transform, "TextCoins", string.Empty);

        NavigationManager navigation = new GameObject("NavigationManager").AddComponent<NavigationManager>();
        navigation.type = NavigationType.Stack;
        // These names match the element objects, because MenuWindow names each object after its
        // Tag.
        navigation.windowNameLanding = WindowMenu.Tag;
        navigation.dialogNameQuit = WindowQuit.Tag;
        navigation.sfxNameNavigateBack = "NavigateBack";
        navigation.navigationElements = new NavigationElement[] {
            MenuWindow<WindowMenu>(WindowMenu.Tag),
            MenuWindow<WindowGameModes>(WindowGameModes.Tag),
            Levels(), Garage(), Shop(), Settings(), DailyBonus(), StarterPack(), Information(), Quit()
        };

        PromoCodeValidator validator = new GameObject("PromoCodeValidator").AddComponent<PromoCodeValidator>();
        // The URL falls back to a local address when PROMO_CODE_URL is unset. The secret key stays
        // null when PROMO_SECRET_KEY is unset.
        validator.baseUrl = Environment.GetEnvironmentVariable("PROMO_CODE_URL") ?? "http://localhost:8080/promo";
        validator.secretKey = Environment.GetEnvironmentVariable("PROMO_SECRET_KEY");
        validator.gameId = 1;
        // Both handlers only write to Debug.Log; nothing here grants the reward.
        validator.OnValidationSucceeded += PromoCodeAccepted;
        validator.OnValidationFailed += PromoCodeRefused;
    }

    static void PromoCodeAccepted(int reward, bool isPremium)
    {
        Debug.Log(string.Format("[promo code] valid: reward {0}{1}", reward, isPremium ? ", premium" : string.Empty));
    }

    static void PromoCodeRefused(string error)
    {
        Debug.Log("[promo code] refused: " + error);
    }

    /// <summary>
    /// Every window gets a PlaySfxOnClick with the clip "Click". Host.Click uses it whenever the
    /// wired button carries no sound of its own.
    /// </summary>
    static T MenuWindow<T>(string name) where T : NavigationElement
    {
        T window = SceneKit.Window<T>(name);
        window.gameObject.AddComponent<PlaySfxOnClick>().sfxClipName = "Click";
        return window;
    }

    static WindowLevels Levels()
    {
        WindowLevels window = MenuWindow<WindowLevels>(WindowLevels.Tag);
        Transform t = window.transform;
        window.textTitle = SceneKit.Label(t, "TextTitle", string.Empty);
        window.buttonPrev = SceneKit.Button(t, "ButtonPrev", "<");
        window.buttonNext = SceneKit.Button(t, "ButtonNext", ">");
        // The pager is a ToggleGroup, and the indicator template is a single Toggle handed to
        // EngineHost.Prefab.
        window.pager = SceneKit.Child(t, "Pager").AddComponent<ToggleGroup>();
        GameObject indicator = new GameObject("Indicator");
        indicator.AddComponent<Toggle>();
        window.indicatorPrefab = EngineHost.Prefab(indicator);
        Pager(window.buttonPrev, window.buttonNext, WindowLevels.Tag);
        // Fifteen level buttons are labelled "1" to "15", and each is wired with its number, which
        // Host.Click passes on as an int.
        window.levelItems = new LevelItem[15];
        for (int i = 0; i < 15; i++)
        {
            Button button = SceneKit.Button(t, "Level" + (i + 1), (i + 1).ToString());
            LevelItem item = button.gameObject.AddComponent<LevelItem>();
            item.button = button;
            item.star1 = SceneKit.Label(button.transform, "Star1", "*").gameObject;
            item.star2 = SceneKit.Label(button.transform, "Star2", "*").gameObject;
            item.star3 = SceneKit.Label(button.transform, "Star3", "*").gameObject;
            window.levelItems[i] = item;
            Host.Wire(button.gameObject, "WindowLevels OnLevelClick " + (i + 1));
        }
        // ButtonUnlock is a plain child with no Button component, so Host.Disabled never reports
        // it disabled; the wire still lets taps check whether it is hidden.
        window.buttonUnlock = SceneKit.Child(t, "ButtonUnlock");
        window.textCost = SceneKit.Label(window.buttonUnlock.transform, "TextCost", string.Empty);
        Host.Wire(window.buttonUnlock, "WindowLevels OnLevelUnlock");
        window.textStars = SceneKit.Label(t, "TextStars", string.Empty);
        return window;
    }

    /// <summary>
    /// The object name in each tap is the window's Tag, which is also its object name, e.g. "click
    /// WindowLevels OnPageIncremented -1".
    /// </summary>
    static void Pager(Button prev, Button next, string window)
    {
        Host.Wire(prev.gameObject, window + " OnPageIncremented -1");
        Host.Wire(next.gameObject, window + " OnPageIncremented 1");
    }

    static WindowGarage Garage()
    {
        WindowGarage window = MenuWindow<WindowGarage>(WindowGarage.Tag);
        Transform t = window.transform;
        window.textTitle = SceneKit.Label(t, "TextTitle", string.Empty);
        window.buttonPrev = SceneKit.Button(t, "ButtonPrev", "<");
        window.buttonNext = SceneKit.Button(t, "ButtonNext", ">");
        Pager(window.buttonPrev, window.buttonNext, WindowGarage.Tag);
        window.imageVehicle = SceneKit.Child(t, "ImageVehicle").AddComponent<Image>();
        // One empty Sprite per vehicle, so the array length matches window.vehicles.
        window.vehicleSprites = new Sprite[window.vehicles];
        for (int i = 0; i < window.vehicles; i++)
        {
            window.vehicleSprites[i] = new Sprite();
        }
        // Each upgrade object is named after its type, and taps address it by that name, e.g.
        // "click Engine OnUpgradeClick".
        window.upgradableEngine = Upgrade(t, "Engine", UpgradeType.Engine);
        window.upgradableSuspension = Upgrade(t, "Suspension", UpgradeType.Suspension);
        window.upgradableTires = Upgrade(t, "Tires", UpgradeType.Tires);
        window.upgradableControl = Upgrade(t, "Control", UpgradeType.Control);
        window.imageLock = SceneKit.Label(t, "Lock", "locked").gameObject;
        // Like ButtonUnlock, ButtonPurchase has no Button component, so it can only be hidden,
        // never disabled.
        window.buttonPurchase = SceneKit.Child(t, "ButtonPurchase");
        window.textCost = SceneKit.Label(window.buttonPurchase.transform, "TextCost", string.Empty);
        window.buttonStart = SceneKit.Button(t, "ButtonStart", "START");
        Host.Wire(window.buttonPurchase, "WindowGarage OnVehiclePurchase");
        Host.Wire(window.buttonStart.gameObject, "WindowGarage OnStartClick");
        return window;
    }

    // Levels 0 to 15 (the vehicle score runs to 60): sixteen toggles, the cost of level n at n.
    static UpgradeItem Upgrade(Transform parent, string name, UpgradeType type)
    {
        UpgradeItem item = SceneKit.Child(parent, name).AddComponent<UpgradeItem>();
        Transform t = item.transform;
        item.upgradeType = type;
        // The array has maxLevel + 1 entries. Index 0 keeps cost 0 and level n costs 1000 * n, so
        // with a maxLevel of 15 the top level costs 15000.
        item.upgradeCosts = new int[item.maxLevel + 1];
        for (int level = 1; level <= item.maxLevel; level++)
        {
            item.upgradeCosts[level] = 1000 * level;
        }
        // There is one toggle per level including level 0, giving maxLevel + 1 in all.
        item.toggles = SceneKit.Toggles(t, "Step", item.maxLevel + 1);
        item.contentUpgradable = SceneKit.Child(t, name + "Upgrade");
        item.buttonUpgrade = item.contentUpgradable.AddComponent<Button>();
        // The tap uses the item's own name as target, e.g. "Engine", while the wired button is the
        // "EngineUpgrade" child. Hidden and disabled checks therefore look at the child, and the
        // message goes to the item.
        Host.Wire(item.contentUpgradable, name + " OnUpgradeClick");
        item.upgradeText = SceneKit.Label(item.contentUpgradable.transform, "UpgradeCost", string.Empty);
        item.contentMaxedOut = SceneKit.Label(t, "MaxedOut", "MAXED OUT").gameObject;
        return item;
    }

    static WindowShop Shop()
    {
        WindowShop window = MenuWindow<WindowShop>(WindowShop.Tag);
        // The array is sized to the dictionary's Count and filled in its enumeration order, with
        // each child named by its product id.
        window.items = new PurchasableItem[GameManager.purchasableProducts.Count];
        int i = 0;
        foreach (string uniqueId in GameManager.purchasableProducts.Keys)
        {
            window.items[i++] = Product(window.transform, uniqueId);
        }
        return window;
    }

    static PurchasableItem Product(Transform parent, string uniqueId)
    {
        PurchasableItem item = SceneKit.Child(parent, uniqueId).AddComponent<PurchasableItem>();
        Transform t = item.transform;
        item.uniqueId = uniqueId;
        item.textName = SceneKit.Label(t, "Name", string.Empty);
        item.textValue = SceneKit.Label(t, "Value", string.Empty);
        item.textSave = SceneKit.Label(t, "Save", string.Empty);
        // saveObject is the Save label's own object, so hiding it also hides textSave.
        item.saveObject = item.textSave.gameObject;
        item.textPrice = SceneKit.Label(t, "Price", string.Empty);
        item.contentNormal = SceneKit.Label(t, "Buy", "BUY").gameObject;
        item.contentPurchased = SceneKit.Label(t, "Owned", "OWNED").gameObject;
        return item;
    }

    static WindowSettings Settings()
    {
        WindowSettings window = MenuWindow<WindowSettings>(WindowSettings.Tag);
        window.sfxProgressBar = VolumeBar(window.transform, "SfxVolume");
        window.musicProgressBar = VolumeBar(window.transform, "MusicVolume");
        return window;
    }

    static IncrementalProgressBar VolumeBar(Transform parent, string name)
    {
        IncrementalProgressBar bar = SceneKit.Child(parent, name).AddComponent<IncrementalProgressBar>();
        // values has one more entry than there are indicators and runs from 0 to 1 in steps of
        // 0.2.
        bar.progressIndicators = SceneKit.Toggles(bar.transform, "Step", 5);
        bar.values = new float[] { 0f, 0.2f, 0.4f, 0.6f, 0.8f, 1f };
        return bar;
    }

    static WindowDailyBonus DailyBonus()
    {
        WindowDailyBonus window = MenuWindow<WindowDailyBonus>(WindowDailyBonus.Tag);
        GameObject days = SceneKit.Child(window.transform, "Days");
        window.imageMask = days.AddComponent<Mask>();
        // Each day of GameManager.dailyBonusPeriod gets one text, Day1 to DayN, under the masked
        // "Days" object.
        window.dayTexts = new Text[GameManager.dailyBonusPeriod];
        for (int i = 0; i < window.dayTexts.Length; i++)
        {
            window.dayTexts[i] = SceneKit.Label(days.transform, "Day" + (i + 1), string.Empty);
        }
        window.imageOverlay = SceneKit.Child(window.transform, "Overlay").AddComponent<RectTransform>();
        return window;
    }

    static WindowStarterPack StarterPack()
    {
        WindowStarterPack window = MenuWindow<WindowStarterPack>(WindowStarterPack.Tag);
        // This uses the same builder as the shop with a fixed product id, so the starter pack
        // shows the same name, price and owned parts.
        window.item = Product(window.transform, "DurableStarterPack");
        return window;
    }

    static WindowInformation Information()
    {
        WindowInformation window = MenuWindow<WindowInformation>(WindowInformation.Tag);
        window.textTitle = SceneKit.Label(window.transform, "Title", string.Empty);
        window.textDescription = SceneKit.Label(window.transform, "Description", string.Empty);
        return window;
    }

    static WindowQuit Quit()
    {
        WindowQuit window = MenuWindow<WindowQuit>(WindowQuit.Tag);
        CrossPromotionManager promotion = SceneKit.Child(window.transform, "CrossPromotion").AddComponent<CrossPromotionManager>();
        PromoBannerNGUI banner = SceneKit.Child(promotion.transform, "PromoBanner").AddComponent<PromoBannerNGUI>();
        // The banner's UITexture appears in Host.Show as "[image WxH]" only once it holds a
        // material with a main texture.
        banner.uiTexture = banner.gameObject.AddComponent<UITexture>();
        promotion.wideBanner = banner;
        // The one image URL is a file URI to promo.png in the program's base directory, next to a
        // single game URL.
        promotion.imageUrls = new string[] { new Uri(Path.Combine(AppContext.BaseDirectory, "promo.png")).AbsoluteUri };
        promotion.gameUrls = new string[] { "market://details?id=com.obumogames.offroadracing" };
        window.crossPromotionManager = promotion;
        return window;
    }
}
