using UnityEngine;

/// <summary>
/// Store row of the item tab (hearts, time items, revive items, 24-hour half heart), bought with
/// gems. PopupStore fills it; its button needs a child "Button" (with "TutPos" beside it) for the
/// trial-heart tutorial.
/// </summary>
public class StoreItemItem : StoreRow
{
    private bool trialMode_ = false;
    /// <summary>
    /// The free heart refill of the trial-heart tutorial.
    /// </summary>
    public bool TrialMode
    {
        set { trialMode_ = value; }
    }

    protected override bool IsFree
    {
        get { return trialMode_; }
    }

    private EnumClass.EnumStoreItemList itemList_;
    public EnumClass.EnumStoreItemList ItemList
    {
        set { itemList_ = value; }
    }

    /// <summary>
    /// The buy button's OnClick. The server checks the gems; a shortfall comes back as
    /// "MoneyNotEnough", which ServerManager turns into the move to the gem tab.
    /// </summary>
    public void TouchButton()
    {
        Singleton<SoundManager>.instance.PlaySound(EnumClass.EffectSound.ui_button, 1f, EnumClass.SoundChannel.System);

        if (trialMode_)
        {
            BuyTrialHeart();
            return;
        }

        if (!IsOnline())
        {
            return;
        }

        switch (itemList_)
        {
            case EnumClass.EnumStoreItemList.heartAdd:
                {
                    // One function per missing heart count, as PopupStore prices the row.
                    int giveCount = MissingHeartCount();
                    if (giveCount < 1)
                    {
                        return;
                    }
                    Singleton<ServerManager>.instance.PurchaseFunction(EnumClass.PurchaseFunctionRequest.func_heart_1 + (giveCount - 1));
                }
                break;

            case EnumClass.EnumStoreItemList.timeAdd:
                Singleton<ServerManager>.instance.PurchaseItem(EnumClass.PurchaseItemRequest.item_time);
                break;

            case EnumClass.EnumStoreItemList.revival:
                Singleton<ServerManager>.instance.PurchaseItem(EnumClass.PurchaseItemRequest.item_revive);
                break;

            case EnumClass.EnumStoreItemList.fixedTerm_24:
                Singleton<ServerManager>.instance.PurchaseFunction(EnumClass.PurchaseFunctionRequest.func_half_heart_24);
                break;
        }
    }

    /// <summary>
    /// Last step of the trial-heart tutorial: the hearts are refilled for free, the tutorial step
    /// is closed (which records the tutorial as played) and the store tabs are unlocked.
    /// </summary>
    private void BuyTrialHeart()
    {
        trialMode_ = false;

        if (GameTutorial.SP != null)
        {
            GameTutorial.SP.HideTutorial();
        }

        // A full refill, as the paid refill (heart_fill) gives.
        Singleton<GameManager>.instance.AddHeart((int)Singleton<GameManager>.instance.HEART_COUNT_MAX);

        PopupStore popupStore = GetComponentInParent<PopupStore>();
        if (popupStore != null)
        {
            popupStore.ClearPreventTouchTab();
        }

        Singleton<SoundManager>.instance.PlaySound(EnumClass.EffectSound.ui_purchase, 1f, EnumClass.SoundChannel.System);
    }

    private int MissingHeartCount()
    {
        return (int)(Singleton<GameManager>.instance.HEART_COUNT_MAX - Singleton<GameManager>.instance.HeartCount);
    }
}
