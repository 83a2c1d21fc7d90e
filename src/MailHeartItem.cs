/*
 * Shows one grouped heart mail in the mailbox: a list of server mails, a message built from the
 * first sender and the count, and a claim or send button. ResetMessage reads the first mail's type
 * to pick the text and the mode, and the mode picks the count label and the button. A tap claims
 * every mail in the list through the server and disables the button. The claim callbacks count the
 * replies down, and only an error reply that brings the count to zero enables the button again.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.UI;
using TMPro;

public class MailHeartItem : MonoBehaviour
{
    public enum EnumMailHeartType {
        send,
        receive
    }

    /// <summary>
    /// The owner fills this list through MailList. RemoveMailWithId shrinks it, and ResetMessage
    /// reads it to build the text.
    /// </summary>
    List<Server.Mail> mailList = new List<Server.Mail>();
    public List<Server.Mail> MailList {
        get { return mailList; }
    }

    [SerializeField]
    private Text message_;
    public string Message {
        set {
            message_.text = value;
        }
    }

    [SerializeField]
    private List<RawImage> thumbnailList_;

    [SerializeField]
    private TextMeshProUGUI heartRequestCount_;
    [SerializeField]
    private TextMeshProUGUI heartSendCount_;
    /// <summary>
    /// Writes to the request label in receive mode and to the send label otherwise, so
    /// MailHeartType should be set first.
    /// </summary>
    public string HeartCount {
        set {
            if(mailHeartType_ == EnumMailHeartType.receive) {
                heartRequestCount_.text = value;
            }
            else {
                heartSendCount_.text = value;
            }
        }
    }

    [SerializeField]
    private TextMeshProUGUI buttonRequestText_;
    [SerializeField]
    private TextMeshProUGUI buttonSendText_;

    [SerializeField]
    private GameObject buttonRequest_;
    [SerializeField]
    private GameObject buttonSend_;

    private EnumMailHeartType mailHeartType_ = EnumMailHeartType.receive;
    /// <summary>
    /// Shows and labels the button for the chosen mode but never hides the other one. A missing
    /// label skips that mode's button entirely.
    /// </summary>
    public EnumMailHeartType MailHeartType {
        set {
            mailHeartType_ = value;

            if (buttonRequestText_ != null && mailHeartType_ == EnumMailHeartType.receive) {
                buttonRequest_.SetActive(true);
                buttonRequestText_.text = DataManager.instance.GetVaule("achivement_btn");
            }
            else if (buttonSendText_ != null && mailHeartType_ == EnumMailHeartType.send) {
                buttonSend_.SetActive(true);
                buttonSendText_.text = DataManager.instance.GetVaule("mail_heart5");
            }
        }
    }

    /// <summary>
    /// Shows the slot's parent object and starts fetching the url's texture into that slot. index
    /// must be within thumbnailList_.
    /// </summary>
    public void SetThumbnail(int index, string url) {
        thumbnailList_[index].transform.parent.gameObject.SetActive(true);
        ServerManager.instance.StartFetchTexture(thumbnailList_[index], url, true);
    }

    private int requestCount;

    public void TouchHeartButton() {

        SoundManager.instance.PlaySound(EnumClass.EffectSound.ui_button, 1f, EnumClass.SoundChannel.System);

        // With nothing to claim, the tap only plays the click and the button stays enabled.
        if (mailList == null)
            return;

        if (mailList.Count == 0)
            return;

        if (!ServerManager.instance.Initialized() || Application.internetReachability == NetworkReachability.NotReachable) {        //Server 연동 실패
            PopupManager.instance.OpenMessage(DataManager.instance.GetVaule("alert_offline"), () => {
                PopupManager.instance.CloseLastPopup();
            });
            return;
        }

        // Sends one claim request per mail. requestCount then records how many replies the
        // callbacks should expect.
        for (int i = 0; i < mailList.Count; i++) {
            Debug.Log("callMailClaim Sender : " + mailList[i].sender.name + " / status : " + mailList[i].status);
            ServerManager.instance.ClaimMail(mailList[i]);
        }
        requestCount = mailList.Count;
        SetButtonEnable(false);
    }

    public void SetButtonEnable(bool enable) {
        if (mailHeartType_ == EnumMailHeartType.receive) {
            buttonRequest_.GetComponent<Button>().interactable = enable;
        }
        else {
            buttonSend_.GetComponent<Button>().interactable = enable;
        }
    }

    /// <summary>
    /// Removes the first mail with a matching id, calls SetThumbnail with that same index and a
    /// null url, and rebuilds the message. An id that is not found changes nothing.
    /// </summary>
    public void RemoveMailWithId(string id) {
        for(int i = 0; i < mailList.Count; i++) {
            Server.Mail mail = mailList[i];
            if (mail.ObjectId == id) {
                mailList.Remove(mail);
                SetThumbnail(i, null);
                ResetMessage();
                break;
            }
        }
    }

    public bool ContainsMailWithId(string id) {
        bool contain = false;
        for (int i = 0; i < mailList.Count; i++) {
            if (mailList[i].ObjectId == id) {
                contain = true;
                break;
            }
        }

        return contain;
    }

    /// <summary>
    /// One sender uses a single-name format, and several use a format given the first sender's name
    /// and the count, so three mails pass the first name and 3. HeartSend mails switch the row to
    /// receive mode and HeartRequest mails to send mode. Other types leave both the text and the
    /// mode unchanged.
    /// </summary>
    public void ResetMessage() {
        if (mailList == null) {
            Message = string.Empty;
            return;
        }

        if (mailList.Count == 0) {
            Message = string.Empty;
            return;
        }

        Server.MailType mailType = mailList[0].type;
        if (mailType == Server.MailType.HeartSend) {
            if (mailList.Count == 1) {
                Message = string.Format(DataManager.instance.GetVaule("mail_heart1"), mailList[0].sender.name);
            }
            else if (mailList.Count > 1) {
                Message = string.Format(DataManager.instance.GetVaule("mail_heart2"), mailList[0].sender.name, mailList.Count);
            }

           MailHeartType = EnumMailHeartType.receive;

        }
        else if (mailType == Server.MailType.HeartRequest) {

            if (mailList.Count == 1) {
                Message = string.Format(DataManager.instance.GetVaule("mail_heart4"), mailList[0].sender.name);
            }
            else if (mailList.Count > 1) {
                Message = string.Format(DataManager.instance.GetVaule("mail_heart3"), mailList[0].sender.name, mailList.Count);
            }

            MailHeartType = EnumMailHeartType.send;
        }
    }

    /// <summary>
    /// A successful reply only counts down, so the button stays disabled.
    /// </summary>
    public void onMailClaim(object data)
    {
        requestCount -= 1;
    }

    /// <summary>
    /// Re-enables the button only when this error is the last outstanding reply. For 3 claims that
    /// answer success, success, error, the count goes 2, 1, 0 and the button comes back; if the
    /// error is not last, the count never hits zero here.
    /// </summary>
    public void errorMailClaim(object data)
    {
        requestCount -= 1;
        if(requestCount == 0)
        {
            SetButtonEnable(true);
        }
    }
}
