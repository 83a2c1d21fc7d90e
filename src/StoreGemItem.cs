/*
 * Shows one gem product in the store with a title, message, icon, price and bonus tag. Setting
 * Product picks which of two price labels is visible: the TextMeshPro one for the ad offer and the
 * Text one for other products. Price writes the same string to both labels. The tap handler sends
 * paid products to the server purchase and the ad offer to the ad flow.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class StoreGemItem : MonoBehaviour {

    [SerializeField]
    private TextMeshProUGUI title_;
    public string Title {
        set {
            title_.text = value;
        }
    }
    [SerializeField]
    private TextMeshProUGUI message_;
    public string Message {
        set {
            message_.text = value;
        }
    }
    [SerializeField]
    private Image sprite_;
    public Sprite ItemSprite {
        set {
            sprite_.sprite = value;
        }
    }
    [SerializeField]
    private Text price_;
    [SerializeField]
    private TextMeshProUGUI priceTmp_;
    public string Price {
        set {
            price_.text = value;
            priceTmp_.text = value;
        }
    }
    [SerializeField]
    private GameObject bonusTag_;

    private EnumClass.PurchaseGemRequest product;
    public EnumClass.PurchaseGemRequest Product {
        get { return product; }
        set {
            product = value;

            // Both labels already hold the same price, so changing product only switches which
            // label is visible.
            if (product == EnumClass.PurchaseGemRequest.gem_ad) {
                price_.gameObject.SetActive(false);
                priceTmp_.gameObject.SetActive(true);
            }
            else {
                priceTmp_.gameObject.SetActive(false);
                price_.gameObject.SetActive(true);
            }
        }
    }

    public bool BonusMode {
        // activeInHierarchy is also false while a parent is inactive. Reading BonusMode on a
        // hidden row therefore returns false even after it was set to true.
        get { return bonusTag_.activeInHierarchy; }
        set { bonusTag_.SetActive(value); }
    }

    /// <summary>
    /// The ad offer checks the ads again and, when one can be watched, offers it as the heart and
    /// revive offers do. Other products are bought with money through the server. No sound is
    /// played.
    /// </summary>
    public void TouchButton() {
        if (product == EnumClass.PurchaseGemRequest.gem_ad) {
            ServerManager.instance.CheckAd();
            // When no ad can be watched, the tap has no visible effect.
            if (ServerManager.instance.cWatchableAds == EnumClass.AdsWatchable.can) {
                PopupManager.instance.OpenBenefitADS(EnumClass.BenefitAdsType.gem);
            }
        }
        else {
            ServerManager.instance.PurchaseGem(product);
        }
    }
}
