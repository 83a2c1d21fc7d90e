/*
 * Shows a notice mail's title and message. Each time a message is set, its preferred height is
 * added to the row's LayoutElement minHeight, so the row needs a LayoutElement.
 */
using UnityEngine;
using UnityEngine.UI;

public class MailNoticeItem : MonoBehaviour {
    //mailMessage

    public string Title
    {
        get { return title_.text; }
        set
        {
            title_.text = value;
        }
    }

    [SerializeField]
    private Text title_;

    [SerializeField]
    private Text message_;
    public string Message
    {
        set {
            message_.text = value;

            GetComponent<LayoutElement>().minHeight += message_.preferredHeight;
        }
    }
}
