/*
 * Tells the player how many gems are missing and leads to the gem store. Init formats the
 * shortfall from metadata into a localized message. ShowStorePopup closes this popup before
 * opening the store's gem tab with the inherited exit action. Start registers the empty
 * UpdateDisplay with UIManager, and OnDestroy unregisters it.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class PopupGemLack : PopupNormal
{
    [SerializeField]
    protected TextMeshProUGUI gemCountText_;

    public override bool Init(Metadata metadata)
    {
        if (base.Init(metadata) == false)
        {
            return false;
        }

        // lackCount is read as a string; any other type becomes a null format argument.
        if (metadata["lackCount"] != null && gemCountText_ != null)
        {
            gemCountText_.text = string.Format(DataManager.instance.GetVaule("addtime_msg_03"), metadata["lackCount"] as string);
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
    }

    void OnDestroy()
    {
        // UIManager may already be gone during teardown, so unregistering is guarded.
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
        // Closes this popup first, then opens the gem tab, passing exitButtonAction_ and true on
        // to the store.
        PopupManager.instance.CloseLastPopup();
        PopupManager.instance.OpenStore(PopupStore.EnumInitTabButton.gem, exitButtonAction_, true);
    }
}
