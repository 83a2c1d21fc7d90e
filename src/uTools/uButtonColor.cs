/*
 * Tints a Button's Image while it is pressed: pointer down applies the to colour, and entering,
 * leaving or releasing applies from. uIPointHandler bundles the five pointer callback interfaces
 * so that one declaration gives a component all of them. Colour changes are applied only while the
 * Button is interactable.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace UnityEngine.EventSystems
{
    /// <summary>
    /// Adds no members; it only combines the five pointer interfaces.
    /// </summary>
    public interface uIPointHandler : IPointerEnterHandler, IPointerDownHandler, IPointerClickHandler, IPointerUpHandler, IPointerExitHandler
    {
    }
}

namespace uTools
{
    /// <summary>
    /// 按钮颜色(nsgui)
    /// </summary>
    [AddComponentMenu("uTools/Tween/Button Color(uTools)")]
    public class uButtonColor : MonoBehaviour, uIPointHandler
    {
        Image mImage;
        Button mButton;
        public Color from = Color.white;
        public Color to = Color.white;
        Color mColor = Color.white;

        void Start()
        {
            // Both components are looked up on this same object.
            mButton = transform.GetComponent<Button>();
            mImage = transform.GetComponent<Image>();
        }
        #region IPointerEnterHandler implementation
        public void OnPointerEnter(PointerEventData eventData)
        {
            SetColor(from);
        }
        #endregion
        #region IPointerExitHandler implementation
        public void OnPointerExit(PointerEventData eventData)
        {
            SetColor(from);
        }
        #endregion
        #region IPointerDownHandler implementation
        public void OnPointerDown(PointerEventData eventData)
        {
            SetColor(to);
        }
        #endregion
        #region IPointerUpHandler implementation
        public void OnPointerUp(PointerEventData eventData)
        {
            SetColor(from);
        }
        #endregion

        #region IPointerClickHandler implementation
        /// <summary>
        /// Left empty; the interface requires it.
        /// </summary>
        public void OnPointerClick(PointerEventData eventData)
        {
        }
        #endregion

        void SetColor(Color to)
        {
            // While the button is not interactable the image keeps whatever colour it last had.
            if (mButton.interactable) mImage.color = to;
        }
    }
}
