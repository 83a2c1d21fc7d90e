/*
 * Configures a confirmation popup for spending an item. The metadata chooses an icon for gem, time
 * or revive; for any other type it hides the icon and count and moves the one-button label into
 * noneButtonText. Init also stores the required count, registers UpdateDisplay with UIManager and
 * draws once; OnDestroy unregisters the same method. For gem confirmations the count turns red
 * when the player holds fewer gems than required.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class PopupUseItemConfirm : PopupNormal 
{
    [SerializeField]
    protected Image itemImage;
    [SerializeField]
    protected Sprite gemSprite;
    [SerializeField]
    protected Sprite timeSprite;
    [SerializeField]
    protected Sprite reviveSprite;
    [SerializeField]
    protected TextMeshProUGUI countText;
    [SerializeField]
    protected TextMeshProUGUI noneButtonText;

    private EnumClass.ConfirmButtonType confirmType;
    private int itemCount;

    private readonly Color fontRed = new Color(239 / 255.0f, 61 / 255.0f, 61 / 255.0f);

    public override bool Init(Metadata metadata)
    {
        if (base.Init(metadata) == false)
        {
            return false;
        }

        if (metadata["buttonType"] != null && itemImage != null)
        {
            // The metadata value is unboxed, so it must be stored as a ConfirmButtonType; a boxed
            // string, for example, throws InvalidCastException.
            confirmType = (EnumClass.ConfirmButtonType)metadata["buttonType"];
            if (confirmType == EnumClass.ConfirmButtonType.gem)
            {
                itemImage.sprite = gemSprite;
            }
            else if (confirmType == EnumClass.ConfirmButtonType.time)
            {
                itemImage.sprite = timeSprite;
            }
            else if (confirmType == EnumClass.ConfirmButtonType.reivive)
            {
                itemImage.sprite = reviveSprite;
            }
            else
            {
                oneButtonText_.gameObject.SetActive(false);
                itemImage.gameObject.SetActive(false);
                countText.gameObject.SetActive(false);

                noneButtonText.text = oneButtonText_.text;
                noneButtonText.gameObject.SetActive(true);
            }
        }

        if (metadata["itemCount"] != null && countText != null)
        {
            // Also an unboxing cast, so the value must be stored as a boxed int.
            itemCount = (int)metadata["itemCount"];
            countText.text = itemCount.ToString();
        }

        if (Singleton<UIManager>.instance != null)
        {
            Singleton<UIManager>.instance.AddUpdateDisplay(UpdateDisplay);
        }

        UpdateDisplay();

        return true;
    }

    void OnDestroy()
    {
        if (Singleton<UIManager>.instance != null)
        {
            Singleton<UIManager>.instance.RemoveUpdateDisplay(UpdateDisplay);
        }
    }

    /// <summary>
    /// Example: a cost of 50 shows in fontRed with 40 gems and in white with 50 or more.
    /// </summary>
    public override void UpdateDisplay()
    {
        if (confirmType != EnumClass.ConfirmButtonType.gem)
        {
            return;
        }

        if (itemCount <= Singleton<GameManager>.instance.GemCount)
        {
            countText.color = Color.white;
        }
        else
        {
            countText.color = fontRed;
        }
    }
}
