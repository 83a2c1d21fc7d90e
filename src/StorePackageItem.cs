using UnityEngine;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// Store row of the package tab (starter and hall-of-fame packages, fever time), bought with gems.
/// PopupStore fills it.
/// </summary>
public class StorePackageItem : MonoBehaviour
{
    private readonly Color fontRed = new Color(239 / 255.0f, 61 / 255.0f, 61 / 255.0f);

    [SerializeField]
    private TextMeshProUGUI title_;
    public string Title
    {
        set { title_.text = value; }
    }

    [SerializeField]
    private TextMeshProUGUI message_;
    public string Message
    {
        set { message_.text = value; }
    }

    [SerializeField]
    private Image sprite_;
    public Sprite ItemSprite
    {
        set { sprite_.sprite = value; }
    }

    [SerializeField]
    private TextMeshProUGUI price_;
    /// <summary>
    /// -1 while the server catalogue has no price for the row (empty text).
    /// </summary>
    private int price = -1;
    public string Price
    {
        set
        {
            price_.text = value;
            if (!int.TryParse(value, out price))
            {
                price = -1;
            }
        }
    }

    private EnumClass.EnumStorePackage itemList_;
    public EnumClass.EnumStorePackage ItemList
    {
        set { itemList_ = value; }
    }

    /// <summary>
    /// Red when the player has fewer gems than the price, white otherwise.
    /// </summary>
    public void UpdatePriceColor()
    {
        bool affordable = price < 0 || price <= Singleton<GameManager>.instance.GemCount;
        price_.color = affordable ? Color.white : fontRed;
    }

    /// <summary>
    /// The buy button's OnClick. The server checks the gems; a shortfall comes back as
    /// "MoneyNotEnough", which ServerManager turns into the move to the gem tab.
    /// </summary>
    public void TouchButton()
    {
        Singleton<SoundManager>.instance.PlaySound(EnumClass.EffectSound.ui_button, 1f, EnumClass.SoundChannel.System);

        if (!Singleton<ServerManager>.instance.Initialized() || Application.internetReachability == NetworkReachability.NotReachable)
        {
            Singleton<PopupManager>.instance.OpenMessage(Singleton<DataManager>.instance.GetVaule("alert_offline"),
                Singleton<PopupManager>.instance.CloseLastPopup);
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
