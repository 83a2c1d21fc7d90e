/*
 * Shows a notice about a gem purchase bonus with a link to the gem store. Start registers the
 * empty UpdateDisplay with UIManager and fills the timer label with a localized message given four
 * zeros. ShowStorePopup closes this popup and opens the store's gem tab with no exit action.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class PopupGemPurchaseBonus : PopupNormal
{
    [SerializeField]
    protected TextMeshProUGUI bounsTimerText_;

    public override bool Init(Metadata metadata)
    {
        if (base.Init(metadata) == false)
        {
            return false;
        }

        return true;
    }
    private void OnEnable()
    {
        UpdateDisplay();
    }

    // Use this for initialization
    void Start()
    {
        UIManager.instance.AddUpdateDisplay(UpdateDisplay);

        // The message gets four zero arguments, so every time field it formats shows 0.
        bounsTimerText_.text = string.Format(DataManager.instance.GetVaule("notice_event_msg_03"), 0, 0, 0, 0);
    }

    void OnDestroy()
    {
        // Unregistering is skipped when UIManager is already gone during teardown.
        if (UIManager.instance != null)
        {
            UIManager.instance.RemoveUpdateDisplay(UpdateDisplay);
        }
    }

    // Update is called once per frame
    void Update()
    {
    }

    public override void UpdateDisplay()
    {

    }

    public void ShowStorePopup()
    {
        PopupManager.instance.CloseLastPopup();
        // Passes no exit action and false, unlike PopupGemLack.
        PopupManager.instance.OpenStore(PopupStore.EnumInitTabButton.gem, null, false);
    }
}
