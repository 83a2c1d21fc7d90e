using UnityEngine;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// What the store rows (StoreItemItem, StorePackageItem) share: title, message, sprite, the price
/// with its colour, and the buy button's offline check.
/// </summary>
public abstract class StoreRow : MonoBehaviour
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

    /// <summary>
    /// A free row is never shown as unaffordable.
    /// </summary>
    protected virtual bool IsFree
    {
        get { return false; }
    }

    /// <summary>
    /// Red when the player has fewer gems than the price, white otherwise.
    /// </summary>
    public void UpdatePriceColor()
    {
        bool affordable = IsFree || price < 0 || price <= Singleton<GameManager>.instance.GemCount;
        price_.color = affordable ? Color.white : fontRed;
    }

    /// <summary>
    /// Whether the server can be asked; when not, the offline message is shown.
    /// </summary>
    protected bool IsOnline()
    {
        if (!Singleton<ServerManager>.instance.Initialized() || Application.internetReachability == NetworkReachability.NotReachable)
        {
            Singleton<PopupManager>.instance.OpenMessage(Singleton<DataManager>.instance.GetVaule("alert_offline"),
                Singleton<PopupManager>.instance.CloseLastPopup);
            return false;
        }
        return true;
    }
}
