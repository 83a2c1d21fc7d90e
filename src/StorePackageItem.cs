using UnityEngine;

/// <summary>
/// Store row of the package tab (starter and hall-of-fame packages, fever time), bought with gems.
/// PopupStore fills it.
/// </summary>
public class StorePackageItem : StoreRow
{
    private EnumClass.EnumStorePackage itemList_;
    public EnumClass.EnumStorePackage ItemList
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

        if (!IsOnline())
        {
            return;
        }

        switch (itemList_)
        {
            case EnumClass.EnumStorePackage.package01:
                Singleton<ServerManager>.instance.PurchaseItem(EnumClass.PurchaseItemRequest.item_starter_pkg);
                break;

            case EnumClass.EnumStorePackage.package03:
                Singleton<ServerManager>.instance.PurchaseItem(EnumClass.PurchaseItemRequest.item_halloffame_pkg);
                break;

            case EnumClass.EnumStorePackage.fever_30m:
                Singleton<ServerManager>.instance.PurchaseFunction(EnumClass.PurchaseFunctionRequest.func_fever_30m);
                break;

            case EnumClass.EnumStorePackage.fever_1h:
                Singleton<ServerManager>.instance.PurchaseFunction(EnumClass.PurchaseFunctionRequest.func_fever_1h);
                break;
        }
    }
}
