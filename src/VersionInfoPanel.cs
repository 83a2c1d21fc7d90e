/*
 * Fills the version and update-log text fields from DeviceManager.SP once in Start, skipping any
 * field left unassigned.
 */
using UnityEngine;
using UnityEngine.UI;

public class VersionInfoPanel : MonoBehaviour
{
    public Text versionText;
    public Text updateInfoText;

    // Use this for initialization
    void Start ()
    {
        if (versionText != null)
        {
            versionText.text = DeviceManager.SP.GetVersionText();
        }
        if(updateInfoText != null)
        {
            updateInfoText.text = DeviceManager.SP.GetCurrentLog();
        }
    }
}
