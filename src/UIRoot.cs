using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The UI's root object (tagged "UIRoot"): its camera, the roots of the stage map's and the
/// battle's UI, the loading screen, the fade image and the connection indicator.
/// </summary>
public class UIRoot : MonoBehaviour
{
    public Camera UICamera;
    public Transform MenuRoot;
    public Transform InGameRoot;
    public GameObject loadingRoot;
    public LoadingInformation LoadingInfo;
    public Image FadeInOut;
    public ConnectImage ConnectImage;

    [SerializeField]
    private Image loadingBar_;

    /// <summary>
    /// The loading bar's fill, from 0 to 1.
    /// </summary>
    public float LoadingProgress
    {
        get { return loadingBar_.fillAmount; }
        set { loadingBar_.fillAmount = value; }
    }
}
