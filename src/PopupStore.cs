/*
 * Builds and runs a three-tab store popup for consumable items, packages and gem products. Init
 * reads the tab labels, the starting tab and the long-tab flag from the metadata. It then creates
 * one row per offer from prefabs, with prices looked up by id in the Server.System catalogues, and
 * refreshes the counters. Unity's Start opens the requested tab, and Update rewrites the heart,
 * fixed-term and fever timers every frame. A shared preventTouchTab flag is set while the heart
 * trial is offered or when the gem tab opens with the long tab; while it is set, all three tab
 * handlers ignore input until ClearPreventTouchTab is called.
 */
using UnityEngine;
using System.Collections.Generic;
using TMPro;

public class PopupStore : PopupNormal 
{
    /// <summary>
    /// Starting tab, named by the initTabButton metadata string. Enum.Parse in Init matches the
    /// member name case-sensitively, e.g. "gem"; a numeric string such as "2" also parses.
    /// </summary>
    public enum EnumInitTabButton
    {
        item,
        package,
        gem,
    }

    /// <summary>
    /// Falls back to a TabButtonController on this same GameObject when none is assigned. Its
    /// indices 0, 1 and 2 are driven by the item, package and gem tab handlers.
    /// </summary>
    [SerializeField]
    protected TabButtonController tabButtonController_;
    [SerializeField]
    protected TextMeshProUGUI tabButtonText01_;
    [SerializeField]
    protected TextMeshProUGUI tabButtonText02_;
    [SerializeField]
    protected TextMeshProUGUI tabButtonText03_;
    /// <summary>
    /// Shown by Start only when the store opens on the gem tab with useLongTab_ set.
    /// </summary>
    [SerializeField]
    protected GameObject tabButtonLong_;
    [SerializeField]
    protected TextMeshProUGUI tabButtonLongText_;
    [SerializeField]
    protected GameObject tabButtonLongBonusTag_;
    [SerializeField]
    protected TextMeshProUGUI tabButtonLongBonusTime;
    [SerializeField]
    protected TextMeshProUGUI heartCount_;
    [SerializeField]
    protected TextMeshProUGUI heartTimerText_;
    [SerializeField]
    protected TextMeshProUGUI gemCount_;
    [SerializeField]
    protected TextMeshProUGUI revivalCount_;
    [SerializeField]
    protected TextMeshProUGUI timerCount_;
    [SerializeField]
    protected TextMeshProUGUI fixedTermTimer_;
    [SerializeField]
    protected TextMeshProUGUI feverTimeTimer_;
    /// <summary>
    /// Toggled by Update: hidden while hearts are at their maximum, shown otherwise.
    /// </summary>
    [SerializeField]
    protected GameObject heartTimer_;
    /// <summary>
    /// Panels of the three tabs; each tab handler activates one and deactivates the other two.
    /// </summary>
    [SerializeField]
    protected GameObject storeItem_;
    [SerializeField]
    protected GameObject storePackage_;
    [SerializeField]
    protected GameObject storeGem_;
    /// <summary>
    /// Each parent receives instantiated copies of its matching row prefab, built in AddItem,
    /// AddPackage and AddGem.
    /// </summary>
    [SerializeField]
    protected Transform contentItemParent_;
    [SerializeField]
    protected GameObject contentItemItem_;
    [SerializeField]
    protected Transform contentPackageParent_;
    [SerializeField]
    protected GameObject contentPackageItem_;
    [SerializeField]
    protected Transform contentGemParent_;
    [SerializeField]
    protected GameObject contentGemItem_;
    /// <summary>
    /// Must be long enough to cover the highest PurchaseGemRequest value used by the cash
    /// catalogue.
    /// </summary>
    [SerializeField]
    protected Sprite[] gemSprites_;
    /// <summary>
    /// These two arrays are indexed by the row loop counter 0 to 3, so their order must follow
    /// EnumStoreItemList and EnumStorePackage.
    /// </summary>
    [SerializeField]
    protected Sprite[] itemSprites_;
    [SerializeField]
    protected Sprite[] packageSprites_;
    [SerializeField]
    protected GameObject bonusTag;
    [SerializeField]
    protected TextMeshProUGUI bonusTime;

    /// <summary>
    /// Row components in creation order. ShowTrialTutorial reads itemItemList[0], and
    /// UpdatePriceColor walks the item and package lists.
    /// </summary>
    List<StoreItemItem> itemItemList = new List<StoreItemItem>();
    List<StorePackageItem> itemPackageList = new List<StorePackageItem>();
    List<StoreGemItem> gemItemList = new List<StoreGemItem>();
    
    /// <summary>
    /// Stays at the enum's first member, item, when the metadata has no initTabButton key.
    /// </summary>
    private EnumInitTabButton initTabButton_;
    private bool useLongTab_;
    private bool preventTouchTab = false;

    /// <summary>
    /// Returns false, doing nothing else, when the base popup setup fails. Otherwise each optional
    /// metadata key is applied only when present, the three row groups are built and the counters
    /// are drawn. Start later reads the tab and lock fields set here, so Init must run before Unity
    /// calls Start.
    /// </summary>
    public override bool Init(Metadata metadata)
    {
        if (base.Init(metadata) == false)
        {
            return false;
        }

        // Tab Button
        if (metadata["tabButtonText01"] != null && tabButtonText01_)
        {
            // Each label is set only when its key exists and the label is assigned; otherwise it
            // keeps its prefab text.
            tabButtonText01_.text = metadata["tabButtonText01"].ToString();
        }

        if (metadata["tabButtonText02"] != null && tabButtonText02_)
        {
            tabButtonText02_.text = metadata["tabButtonText02"].ToString();
        }

        if (metadata["tabButtonText03"] != null && tabButtonText03_)
        {
            tabButtonText03_.text = metadata["tabButtonText03"].ToString();
        }

        if (metadata["initTabButton"] != null)
        {
            // Enum.Parse throws ArgumentException for a name that is not a member, so an unknown
            // value stops Init here.
            initTabButton_ = (EnumInitTabButton) System.Enum.Parse(typeof(EnumInitTabButton), metadata["initTabButton"].ToString());
        }

        if (metadata["useLongTab"] != null)
        {
            // Convert.ToBoolean accepts "True" or "False" in any letter case and throws
            // FormatException for other strings such as "1".
            useLongTab_ = System.Convert.ToBoolean(metadata["useLongTab"].ToString());
        }
        
        AddItem(); // item count also changes according to heart count

        AddPackage();

        AddGem();

        // Runs after the rows exist, so UpdatePriceColor has rows to recolor.
        UpdateDisplay();

        return true;
    }
    
    /// <summary>
    /// Opens the starting tab once. The package and gem cases go through the normal tab handlers,
    /// which return early if AddItem already locked the tabs for the heart trial.
    /// </summary>
    void Start()
    {
        if (initTabButton_ == EnumInitTabButton.package)
        {
            TouchTabButton02();
        }
        else if (initTabButton_ == EnumInitTabButton.gem)
        {
            TouchTabButton03();

            if (useLongTab_)
            {
                // The long tab copies the third tab's current label, which Init may have replaced
                // from the metadata. The lock is set only after TouchTabButton03 has shown the gem
                // panel, so that panel stays while the other tabs cannot be chosen.
                tabButtonLongText_.text = tabButtonText03_.text;
                tabButtonLong_.SetActive(true);
                preventTouchTab = true;
            }
        }
        else
        {
            // Show Trial Tutorial, only when AddItem made the heart row the trial's and locked the
            // tabs for it (with hearts full there is no heart row)
            if (Singleton<GameManager>.instance.CurrentScene == Singleton<GameManager>.instance.SCENE_NAME_GAME_SCENE 
             && GameTutorial.SP.IsTutorialShown() && !TutorialManager.IsTutorialPlayed(TutorialManager.TutorialKind.TrialHeart)
             && preventTouchTab)
            {
                GameTutorial.SP.HideTutorial();

                // Invoke resolves the method by its name string, so renaming ShowTrialTutorial
                // stops this call without a compile error.
                Invoke("ShowTrialTutorial", 0.5f);
            }
        }
    }

    /// <summary>
    /// Moves this popup's parent under the GameTutorial object at sibling index 1, placing it in
    /// that object's drawing order. It then starts the TrialHeart tutorial with argument 2, pointed
    /// at the TutPos and Button children of the first item row.
    /// </summary>
    void ShowTrialTutorial()
    {
        this.transform.parent.SetParent(GameTutorial.SP.transform);
        this.transform.parent.SetSiblingIndex(1);
        TutorialManager.ShowTutorial(TutorialManager.TutorialKind.TrialHeart, 2, itemItemList[0].transform.Find("TutPos").position, itemItemList[0].transform.Find("Button"));
    }

    /// <summary>
    /// When hearts stand at their maximum as the store is destroyed, the popup named
    /// PopupHeartCharging is closed as well.
    /// </summary>
    void OnDestroy()
    {
        if (Singleton<GameManager>.instance.HeartCount == Singleton<GameManager>.instance.HEART_COUNT_MAX)
        {
            Singleton<PopupManager>.instance.ClosePopup("PopupHeartCharging");
        }
    }

    /// <summary>
    /// Creates one row per index 0 to 3; each index is cast to EnumStoreItemList to pick its texts
    /// and price. When hearts are already full the heart row is skipped, so itemItemList then holds
    /// three rows.
    /// </summary>
    public void AddItem()
    {
        for (int i = 0; i < 4; i++)
        {
            // Scale and position are reset after SetParent because that call keeps the world
            // transform by default, which would leave the row scaled and placed relative to its
            // old space.
            Transform itemObj = UnityEngine.Object.Instantiate(contentItemItem_).transform;
            itemObj.SetParent(contentItemParent_);
            itemObj.localScale = Vector3.one;
            itemObj.localPosition = Vector3.zero;

            StoreItemItem storeItem = itemObj.GetComponent<StoreItemItem>();

            EnumClass.EnumStoreItemList item = (EnumClass.EnumStoreItemList)i;
            switch (item)
            {
                case EnumClass.EnumStoreItemList.heartAdd:
                    {
                        // calculate giving heart count
                        int giveCount = (int)(Singleton<GameManager>.instance.HEART_COUNT_MAX - Singleton<GameManager>.instance.HeartCount);

                        // Example: with a maximum of 5 and 3 hearts, giveCount is 2; at the
                        // maximum it is 0 and the row is dropped.
                        if (giveCount < 1)
                        {
                            // Because of continue, the destroyed row gets no sprite and is not
                            // added to itemItemList.
                            UnityEngine.Object.Destroy(itemObj.gameObject);
                            continue;
                        }

                        storeItem.Title = Singleton<DataManager>.instance.GetVaule("heart_charging");
                        
                        storeItem.Message = string.Format(Singleton<DataManager>.instance.GetVaule("desc_shop_item_0001"), 
                            Singleton<GameManager>.instance.HEART_COUNT_MAX - Singleton<GameManager>.instance.HeartCount);

                        bool isTrial = false;
                        // Trial mode applies in the game scene while a tutorial is showing and
                        // TrialHeart has not been played. It also sets the tab lock that Start
                        // checks before showing the trial tutorial.
                        if (Singleton<GameManager>.instance.CurrentScene == Singleton<GameManager>.instance.SCENE_NAME_GAME_SCENE 
                            && GameTutorial.SP.IsTutorialShown() && !TutorialManager.IsTutorialPlayed(TutorialManager.TutorialKind.TrialHeart))
                        {
                            isTrial = true;
                            preventTouchTab = true;
                        }

                        if (isTrial)
                        {
                            storeItem.Price = "0";
                            storeItem.TrialMode = true;
                        }
                        else
                        {
                            // Heart refills are priced per amount: the function request value is
                            // giveCount + 2, so 1 heart maps to value 3 and 2 hearts to value 4.
                            EnumClass.PurchaseFunctionRequest purhcaseIndex = (EnumClass.PurchaseFunctionRequest)(3 + giveCount - 1);
                            storeItem.Price = GetPriceOfFunction(purhcaseIndex);
                        }
                        break;
                    }

                case EnumClass.EnumStoreItemList.timeAdd:
                    // The timeAdd and revival rows format a fixed quantity of 3 into the
                    // name_shop_item_0013 template, used both in the title and in parentheses
                    // after the message.
                    storeItem.Title = Singleton<DataManager>.instance.GetVaule("name_shop_item_0003") + " " + string.Format(Singleton<DataManager>.instance.GetVaule("name_shop_item_0013"), 3);
                    storeItem.Message = Singleton<DataManager>.instance.GetVaule("desc_shop_item_0003") + " (" + string.Format(Singleton<DataManager>.instance.GetVaule("name_shop_item_0013"), 3) + ")";
                    storeItem.Price = GetPriceOfItem(EnumClass.PurchaseItemRequest.item_time);
                    break;

                case EnumClass.EnumStoreItemList.revival:
                    storeItem.Title = Singleton<DataManager>.instance.GetVaule("name_shop_item_0004") + " " + string.Format(Singleton<DataManager>.instance.GetVaule("name_shop_item_0013"), 3);
                    storeItem.Message = Singleton<DataManager>.instance.GetVaule("desc_shop_item_0004") + " (" + string.Format(Singleton<DataManager>.instance.GetVaule("name_shop_item_0013"), 3) + ")";
                    storeItem.Price = GetPriceOfItem(EnumClass.PurchaseItemRequest.item_revive);
                    break;

                case EnumClass.EnumStoreItemList.fixedTerm_24:
                    storeItem.Title = string.Format(Singleton<DataManager>.instance.GetVaule("name_shop_item_0005"), 24);
                    storeItem.Message = string.Format(Singleton<DataManager>.instance.GetVaule("desc_shop_item_0005"), 24);
                    storeItem.Price = GetPriceOfFunction(EnumClass.PurchaseFunctionRequest.func_half_heart_24);
                    break;
            }

            // Sprite and ItemList both come from the loop index rather than from the switch.
            storeItem.ItemSprite = itemSprites_[i];
            storeItem.ItemList = (EnumClass.EnumStoreItemList)i;
            storeItem.UpdatePriceColor();
            itemItemList.Add(storeItem);
        }
    }

    /// <summary>
    /// Builds the four package rows the same way as AddItem, driven by EnumStorePackage values 0 to
    /// 3. The two bundle rows read their revive and time counts from the server shop entry; the
    /// fever rows format fixed numbers into shared templates.
    /// </summary>
    public void AddPackage()
    {
        itemPackageList.Clear();
        for (int i = 0; i < 4; i++)
        {
            Transform packageObj = UnityEngine.Object.Instantiate(contentPackageItem_).transform;
            packageObj.SetParent(contentPackageParent_);
            packageObj.localScale = Vector3.one;
            packageObj.localPosition = Vector3.zero;

            StorePackageItem storePackage = packageObj.GetComponent<StorePackageItem>();

            EnumClass.EnumStorePackage item = (EnumClass.EnumStorePackage)i;
            switch (item)
            {
                case EnumClass.EnumStorePackage.package01:
                {
                    // GetItem returns null when the server has no entry with this id, and packageItem
                    // is then dereferenced directly.
                    Server.DataShopItem packageItem = GetItem(EnumClass.PurchaseItemRequest.item_starter_pkg);
                    storePackage.Title = Singleton<DataManager>.instance.GetVaule("name_shop_item_0008");
                    // desc_shop_item_0008 takes six values in order: fixed-term name, its count (1
                    // here, 96 in the hall of fame bundle), revive name, revive count, time name
                    // and time count.
                    storePackage.Message = string.Format(Singleton<DataManager>.instance.GetVaule("desc_shop_item_0008"),
                        Singleton<DataManager>.instance.GetVaule("name_shop_item_0005"), 1, Singleton<DataManager>.instance.GetVaule("name_shop_item_0004"), packageItem.countRevive, Singleton<DataManager>.instance.GetVaule("name_shop_item_0003"), packageItem.countTime);
                    storePackage.Price = GetPriceOfItem(EnumClass.PurchaseItemRequest.item_starter_pkg);
                }
                break;

                case EnumClass.EnumStorePackage.package03:
                {
                    Server.DataShopItem packageItem = GetItem(EnumClass.PurchaseItemRequest.item_halloffame_pkg);
                    storePackage.Title = Singleton<DataManager>.instance.GetVaule("name_shop_item_0006");
                    // Uses the same six-value template as the starter bundle, followed on a new
                    // line by the desc_shop_item_0009 text.
                    storePackage.Message = string.Format(Singleton<DataManager>.instance.GetVaule("desc_shop_item_0008"),
                        Singleton<DataManager>.instance.GetVaule("name_shop_item_0005"), 96, Singleton<DataManager>.instance.GetVaule("name_shop_item_0004"), packageItem.countRevive, Singleton<DataManager>.instance.GetVaule("name_shop_item_0003"), packageItem.countTime)
                        + "\n" + Singleton<DataManager>.instance.GetVaule("desc_shop_item_0009");
                    storePackage.Price = GetPriceOfItem(EnumClass.PurchaseItemRequest.item_halloffame_pkg);
                }
                break;

                case EnumClass.EnumStorePackage.fever_30m:
                {
                    // The title is the fever name plus name_shop_item_0011 formatted with 15. The
                    // description takes 15, the mail_tap1 text, and the time and revive names.
                    storePackage.Title = string.Format("{0} {1}",
                        Singleton<DataManager>.instance.GetVaule("name_shop_item_0007"), string.Format(Singleton<DataManager>.instance.GetVaule("name_shop_item_0011"), 15));
                    storePackage.Message = string.Format(Singleton<DataManager>.instance.GetVaule("desc_shop_item_0011"),
                        15, Singleton<DataManager>.instance.GetVaule("mail_tap1"), Singleton<DataManager>.instance.GetVaule("name_shop_item_0003"), Singleton<DataManager>.instance.GetVaule("name_shop_item_0004"));
                    storePackage.Price = GetPriceOfFunction(EnumClass.PurchaseFunctionRequest.func_fever_30m);
                }
                break;

                case EnumClass.EnumStorePackage.fever_1h:
                {
                    // Same layout as the previous row, with 30 in place of 15.
                    storePackage.Title = string.Format("{0} {1}",
                        Singleton<DataManager>.instance.GetVaule("name_shop_item_0007"), string.Format(Singleton<DataManager>.instance.GetVaule("name_shop_item_0011"), 30));
                    storePackage.Message = string.Format(Singleton<DataManager>.instance.GetVaule("desc_shop_item_0011"),
                        30, Singleton<DataManager>.instance.GetVaule("mail_tap1"), Singleton<DataManager>.instance.GetVaule("name_shop_item_0003"), Singleton<DataManager>.instance.GetVaule("name_shop_item_0004"));
                    storePackage.Price = GetPriceOfFunction(EnumClass.PurchaseFunctionRequest.func_fever_1h);
                }
                break;
            }

            storePackage.ItemSprite = packageSprites_[i];
            storePackage.ItemList = (EnumClass.EnumStorePackage)i;
            storePackage.UpdatePriceColor();
            itemPackageList.Add(storePackage);
        }
    }

    /// <summary>
    /// One row per cash item of the server's catalogue, in its order: the ad offer and the gems
    /// bought with money. The sprite index is the product's value in PurchaseGemRequest.
    /// </summary>
    public void AddGem()
    {
        // Row order follows the catalogue order.
        gemItemList.Clear();
        foreach (Server.DataCashItem data in Server.System.inst.cashItems)
        {
            Transform gemObj = UnityEngine.Object.Instantiate(contentGemItem_).transform;
            gemObj.SetParent(contentGemParent_);
            gemObj.localScale = Vector3.one;
            gemObj.localPosition = Vector3.zero;

            StoreGemItem storeGem = gemObj.GetComponent<StoreGemItem>();
            // Enum.Parse throws ArgumentException when a dataId is not a PurchaseGemRequest name.
            // That stops the loop and leaves the rows created before it in place.
            EnumClass.PurchaseGemRequest product = (EnumClass.PurchaseGemRequest)System.Enum.Parse(typeof(EnumClass.PurchaseGemRequest), data.dataId);
            // Unlike the item and package rows, gem rows show the catalogue's own display title
            // and price strings and are left out of UpdatePriceColor.
            storeGem.Title = data.displayTitle;
            storeGem.Price = data.displayPrice;
            storeGem.ItemSprite = gemSprites_[(int)product];
            storeGem.Product = product;
            gemItemList.Add(storeGem);
        }
    }

    /// <summary>
    /// Marks tab 0 selected and calls ReserOutlineMaterial on each LocalizeText found under the
    /// item panel. It then shows that panel and hides the other two. It does nothing while the tab
    /// lock is set.
    /// </summary>
    public void TouchTabButton01()
    {
        if (preventTouchTab)
        {
            return;
        }

        // The same lazy lookup appears in all three handlers, so whichever runs first fills the
        // field.
        if (tabButtonController_ == null)
        {
            tabButtonController_ = GetComponent<TabButtonController>();
        }
        tabButtonController_.SelectTabButton(0);

        var textObjects = storeItem_.GetComponentsInChildren<LocalizeText>();
        foreach (var textObject in textObjects)
        {
            textObject.ReserOutlineMaterial();
        }

        Singleton<SoundManager>.instance.PlaySound(EnumClass.EffectSound.ui_button, 1.0f, EnumClass.SoundChannel.System);
        storeItem_.SetActive(true);
        storePackage_.SetActive(false);
        storeGem_.SetActive(false);
    }

    /// <summary>
    /// Same steps as TouchTabButton01, for tab 1 and the package panel; Start also calls it for the
    /// package starting tab.
    /// </summary>
    public void TouchTabButton02()
    {
        if (preventTouchTab)
        {
            return;
        }

        if (tabButtonController_ == null)
        {
            tabButtonController_ = GetComponent<TabButtonController>();
        }
        tabButtonController_.SelectTabButton(1);

        var textObjects = storePackage_.GetComponentsInChildren<LocalizeText>();
        foreach (var textObject in textObjects)
        {
            textObject.ReserOutlineMaterial();
        }

        Singleton<SoundManager>.instance.PlaySound(EnumClass.EffectSound.ui_button, 1.0f, EnumClass.SoundChannel.System);
        storePackage_.SetActive(true);
        storeItem_.SetActive(false);
        storeGem_.SetActive(false);
    }

    /// <summary>
    /// Same steps for tab 2 and the gem panel; Start also calls it for the gem starting tab.
    /// </summary>
    public void TouchTabButton03()
    {
        if (preventTouchTab)
        {
            return;
        }

        if (tabButtonController_ == null)
        {
            tabButtonController_ = GetComponent<TabButtonController>();
        }
        tabButtonController_.SelectTabButton(2);

        var textObjects = storeGem_.GetComponentsInChildren<LocalizeText>();
        foreach (var textObject in textObjects)
        {
            textObject.ReserOutlineMaterial();
        }

        Singleton<SoundManager>.instance.PlaySound(EnumClass.EffectSound.ui_button, 1.0f, EnumClass.SoundChannel.System);
        storeItem_.SetActive(false);
        storePackage_.SetActive(false);
        storeGem_.SetActive(true);
    }

	/// <summary>
	/// Called from UpdateDisplay, so item and package prices are recolored whenever the popup
	/// display refreshes.
	/// </summary>
	private void UpdatePriceColor()
    {
        for (int i = 0; i < itemItemList.Count; i++)
        {
            itemItemList[i].UpdatePriceColor();
        }

        for (int i = 0; i < itemPackageList.Count; i++)
        {
            itemPackageList[i].UpdatePriceColor();
        }
    }

	private void UpdateHeart()
    {
        heartCount_.text = Singleton<GameManager>.instance.HeartCount.ToString();
    }

    /// <summary>
    /// The "#,##0" format groups thousands and always shows at least one digit, e.g. 1234567
    /// becomes "1,234,567" with the current culture's separator; revival and timer counts use the
    /// same format.
    /// </summary>
    private void UpdateGem()
    {
        gemCount_.text = Singleton<GameManager>.instance.GemCount.ToString("#,##0");
    }

    private void UpdateRevival()
    {
        revivalCount_.text = Singleton<GameManager>.instance.RevivalCount.ToString("#,##0");
    }

    private void UpdateTimer()
    {
        timerCount_.text = Singleton<GameManager>.instance.TimerCount.ToString("#,##0");
    }

    private void UpdateBonus()
    {
    }

    /// <summary>
    /// Override of PopupNormal's refresh: it recolors prices, then rewrites the heart, gem, revival
    /// and timer counters from GameManager.
    /// </summary>
    public override void UpdateDisplay()
    {
        UpdatePriceColor();

        UpdateHeart();
        UpdateGem();
        UpdateRevival();
        UpdateTimer();
        UpdateBonus();
    }

    /// <summary>
    /// Runs every frame: keeps the heart timer object in step with whether hearts are full, then
    /// rewrites the countdown labels.
    /// </summary>
    void Update()
    {
        // SetActive is called only when the visible state differs from the heart state, not on
        // every frame.
        if (heartTimer_.activeInHierarchy && Singleton<GameManager>.instance.IsHeartCountMax)
        {
            heartTimer_.SetActive(false);
        }
        else if (!heartTimer_.activeInHierarchy && !Singleton<GameManager>.instance.IsHeartCountMax)
        {
            heartTimer_.SetActive(true);
        }

        if (heartTimer_.activeInHierarchy)
        {
            // Shows only the minute and second fields, each padded to two digits, e.g. 4 and 7
            // give "04:07".
            heartTimerText_.text = string.Format("{0:D2}:{1:D2}",
                Singleton<GameManager>.instance.heartRemainingTime_.Minute, Singleton<GameManager>.instance.heartRemainingTime_.Second);
        }

        // The ticks are rewrapped as a TimeSpan, and hours come from TotalHours cast to int so
        // they are not capped at 23, e.g. 1 day 2 hours 5 minutes 9 seconds gives "26:05:09".
        var time = new System.TimeSpan(Singleton<GameManager>.instance.fixedTermRemainingTime_.Ticks);
        fixedTermTimer_.text = string.Format("{0:D2}:{1:D2}:{2:D2}",
            (int)time.TotalHours, time.Minutes, time.Seconds);

        // The fever label uses the same hours:minutes:seconds layout and is rewritten every frame
        // even when the panel is hidden.
        time = new System.TimeSpan(Singleton<GameManager>.instance.feverTimeRemainingTime_.Ticks);
        feverTimeTimer_.text = string.Format("{0:D2}:{1:D2}:{2:D2}",
            (int)time.TotalHours, time.Minutes, time.Seconds);
    }

    /// <summary>
    /// Finds the first shop entry whose dataId equals the enum member's name and returns its price
    /// as text. Returns an empty string when no entry matches.
    /// </summary>
    private string GetPriceOfItem(EnumClass.PurchaseItemRequest type)
    {
        Server.DataShopItem data = Server.System.inst.shopItems.Find(obj => { return (obj.dataId == type.ToString()); });
        if (data != null)
        {
            return data.price.ToString();
        }

        return string.Empty;
    }

    /// <summary>
    /// Same lookup against funcItems, used for heart refills, the fixed-term row and fever time.
    /// </summary>
    private string GetPriceOfFunction(EnumClass.PurchaseFunctionRequest type)
    {
        Server.DataFuncItem data = Server.System.inst.funcItems.Find(obj => { return (obj.dataId == type.ToString()); });
        if (data != null)
        {
            return data.price.ToString();
        }

        return string.Empty;
    }

    private string GetGemCountOfProduct(EnumClass.PurchaseGemRequest type)
    {
        Server.DataCashItem data = Server.System.inst.cashItems.Find(obj => { return (obj.dataId == type.ToString()); });
        if (data != null)
        {
            return data.count.ToString();
        }

        return string.Empty;
    }

    /// <summary>
    /// Returns the whole shop entry for callers that need more than the price, such as the bundle
    /// revive and time counts.
    /// </summary>
    private Server.DataShopItem GetItem(EnumClass.PurchaseItemRequest type)
    {
        return Server.System.inst.shopItems.Find(obj => { return (obj.dataId == type.ToString()); });
    }

    /// <summary>
    /// The lock set for the heart trial or the long gem tab stays until this is called from outside
    /// the class.
    /// </summary>
    public void ClearPreventTouchTab()
    {
        preventTouchTab = false;
    }
}
