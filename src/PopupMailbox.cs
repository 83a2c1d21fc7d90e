using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The mailbox: heart mails from friends (grouped by kind into MailHeartItem rows), rewards
/// (MailRewardItem rows) and notices (MailNoticeItem rows). ServerManager keeps only counts, so the
/// popup asks it to sync the mailbox and builds the rows from the same replies it broadcasts
/// (onMailGet, onRewardGet, onNoticeGet); claimed mails and rewards leave the list on their replies.
/// Showing the lists marks them as seen for the lobby's new-mail badge.
/// </summary>
public class PopupMailbox : PopupNormal
{
    /// <summary>
    /// Notice language keys by EnumClass.EnumLanguage; a notice without the player's language
    /// falls back to "en" (Server.Notice).
    /// </summary>
    private static readonly string[] noticeLanguageCodes =
    {
        "en", "fr", "de", "es", "it", "pt", "tr", "ru", "id", "ar", "zh", "ja", "ko", "vi", "th"
    };

    [SerializeField]
    private Transform heartParent_;
    [SerializeField]
    private GameObject heartItem_;
    [SerializeField]
    private Transform rewardParent_;
    [SerializeField]
    private GameObject rewardItem_;
    [SerializeField]
    private Transform noticeParent_;
    [SerializeField]
    private GameObject noticeItem_;

    /// <summary>
    /// Every mail and reward of the last replies, less the claimed ones; their counts feed the badge.
    /// </summary>
    private List<Server.Mail> mailList_ = new List<Server.Mail>();
    private List<Server.Reward> rewardList_ = new List<Server.Reward>();

    private List<MailHeartItem> heartRows_ = new List<MailHeartItem>();
    private List<MailRewardItem> rewardRows_ = new List<MailRewardItem>();
    private List<MailNoticeItem> noticeRows_ = new List<MailNoticeItem>();

    /// <summary>
    /// Runs after Init, so an offline message opens above the mailbox.
    /// </summary>
    void Start()
    {
        if (!Singleton<ServerManager>.instance.Initialized() || Application.internetReachability == NetworkReachability.NotReachable)
        {
            Singleton<PopupManager>.instance.OpenMessage(Singleton<DataManager>.instance.GetVaule("alert_offline"),
                Singleton<PopupManager>.instance.CloseLastPopup);
            return;
        }

        Singleton<ServerManager>.instance.SyncMailbox();
    }

    /// <summary>
    /// Removes a heart reward that MailRewardItem has just granted on the device, and claims it on
    /// the server so that it does not come back with the next reward list.
    /// </summary>
    public void DeleteRewardMailHeart(MailRewardItem item)
    {
        if (item == null)
        {
            return;
        }

        Server.Reward reward = item.Reward;
        rewardRows_.Remove(item);
        Destroy(item.gameObject);

        if (reward != null)
        {
            rewardList_.Remove(reward);
            Singleton<ServerManager>.instance.ClaimReward(reward);
        }

        MarkRewardsSeen();
    }

    #region Server replies (broadcast)

    public void onMailGet(Server.Response.MailGet respMail)
    {
        if (respMail == null || respMail.mails == null)
        {
            return;
        }

        mailList_ = new List<Server.Mail>(respMail.mails);
        BuildHeartRows();
        MarkMailsSeen();
    }

    public void onRewardGet(Server.Response.RewardGet respReward)
    {
        if (respReward == null || respReward.rewards == null)
        {
            return;
        }

        rewardList_ = new List<Server.Reward>(respReward.rewards);
        BuildRewardRows();
        MarkRewardsSeen();
    }

    public void onNoticeGet(Server.Response.NoticeGet respNotice)
    {
        if (respNotice == null || respNotice.notices == null)
        {
            return;
        }

        BuildNoticeRows(respNotice.notices);
        MarkNoticesSeen(respNotice.notices);
    }

    /// <summary>
    /// The claimed mail (by ObjectId) leaves its row; an emptied row is removed.
    /// </summary>
    public void onMailClaim(object data)
    {
        if (data == null)
        {
            return;
        }

        string id = data.ToString();
        mailList_.RemoveAll(mail => mail.ObjectId == id);

        for (int i = heartRows_.Count - 1; 0 <= i; i--)
        {
            MailHeartItem row = heartRows_[i];
            if (!row.ContainsMailWithId(id))
            {
                continue;
            }

            RemoveMailFromRow(row, id);
            if (row.MailList.Count == 0)
            {
                heartRows_.RemoveAt(i);
                Destroy(row.gameObject);
            }
        }

        MarkMailsSeen();
    }

    /// <summary>
    /// The claimed reward (by ObjectId) leaves the list.
    /// </summary>
    public void onRewardClaim(object data)
    {
        if (data == null)
        {
            return;
        }

        string id = data.ToString();
        rewardList_.RemoveAll(reward => reward.ObjectId == id);

        for (int i = rewardRows_.Count - 1; 0 <= i; i--)
        {
            MailRewardItem row = rewardRows_[i];
            if (row.Reward != null && row.Reward.ObjectId == id)
            {
                rewardRows_.RemoveAt(i);
                Destroy(row.gameObject);
            }
        }

        MarkRewardsSeen();
    }

    #endregion

    #region Rows

    /// <summary>
    /// One row for the hearts friends sent (claim = receive) and one for their requests
    /// (claim = send one back), each with the claimable mails of that kind.
    /// </summary>
    private void BuildHeartRows()
    {
        ClearRows(heartRows_);

        Server.MailType[] kinds = { Server.MailType.HeartSend, Server.MailType.HeartRequest };
        foreach (Server.MailType kind in kinds)
        {
            List<Server.Mail> mails = mailList_.FindAll(mail => mail.type == kind && mail.canClaim());
            if (mails.Count == 0)
            {
                continue;
            }

            MailHeartItem row = AddRow<MailHeartItem>(heartItem_, heartParent_);
            row.MailList.AddRange(mails);
            row.ResetMessage();     // also sets MailHeartType, which HeartCount needs first
            row.HeartCount = mails.Count.ToString();

            int thumbnailCount = Mathf.Min(mails.Count, ThumbnailCount(row));
            for (int i = 0; i < thumbnailCount; i++)
            {
                if (mails[i].sender != null)
                {
                    row.SetThumbnail(i, mails[i].sender.picture);
                }
            }

            row.gameObject.SetActive(true);
            heartRows_.Add(row);
        }
    }

    /// <summary>
    /// One row per claimable reward: hearts (a full refill, as MailRewardItem grants) or gems.
    /// </summary>
    private void BuildRewardRows()
    {
        ClearRows(rewardRows_);

        foreach (Server.Reward reward in rewardList_)
        {
            if (!reward.canClaim())
            {
                continue;
            }

            MailRewardItem row = AddRow<MailRewardItem>(rewardItem_, rewardParent_);
            row.Reward = reward;
            row.Message = Singleton<DataManager>.instance.GetVaule("mail_reward1");
            row.GemCount = reward.type == "heart"
                ? ((int)Singleton<GameManager>.instance.HEART_COUNT_MAX).ToString()
                : reward.money.ToString();

            row.gameObject.SetActive(true);
            rewardRows_.Add(row);
        }
    }

    /// <summary>
    /// One row per notice, newest first, in the player's language.
    /// </summary>
    private void BuildNoticeRows(List<Server.Notice> notices)
    {
        ClearRows(noticeRows_);

        List<Server.Notice> sorted = new List<Server.Notice>(notices);
        sorted.Sort((a, b) => System.Nullable.Compare(b.CreatedAt, a.CreatedAt));

        string lang = NoticeLanguage();
        foreach (Server.Notice notice in sorted)
        {
            MailNoticeItem row = AddRow<MailNoticeItem>(noticeItem_, noticeParent_);
            row.Title = notice.getTitle(lang);
            row.Message = notice.getContents(lang);

            row.gameObject.SetActive(true);
            noticeRows_.Add(row);
        }
    }

    private T AddRow<T>(GameObject prefab, Transform parent) where T : Component
    {
        GameObject obj = Instantiate(prefab);
        obj.transform.SetParent(parent, false);
        obj.transform.localScale = Vector3.one;

        return obj.GetComponent<T>();
    }

    private void ClearRows<T>(List<T> rows) where T : Component
    {
        foreach (T row in rows)
        {
            Destroy(row.gameObject);
        }
        rows.Clear();
    }

    /// <summary>
    /// A row's thumbnails are its RawImages; MailHeartItem has as many thumbnail slots.
    /// </summary>
    private int ThumbnailCount(MailHeartItem row)
    {
        return row.GetComponentsInChildren<RawImage>(true).Length;
    }

    /// <summary>
    /// MailHeartItem.RemoveMailWithId also blanks the mail's thumbnail slot, which exists only for
    /// the first ThumbnailCount mails; a later mail is taken out of the list directly.
    /// </summary>
    private void RemoveMailFromRow(MailHeartItem row, string id)
    {
        int index = row.MailList.FindIndex(mail => mail.ObjectId == id);
        if (index < 0)
        {
            return;
        }

        if (index < ThumbnailCount(row))
        {
            row.RemoveMailWithId(id);
        }
        else
        {
            row.MailList.RemoveAt(index);
            row.ResetMessage();
        }

        if (0 < row.MailList.Count)
        {
            row.HeartCount = row.MailList.Count.ToString();
        }
    }

    private string NoticeLanguage()
    {
        int language = (int)Singleton<GameManager>.instance.Language;
        if (language < 0 || noticeLanguageCodes.Length <= language)
        {
            return "en";
        }

        return noticeLanguageCodes[language];
    }

    #endregion

    #region New-mail badge

    /// <summary>
    /// The mails in the box have been seen: the badge compares the server count with this one.
    /// </summary>
    private void MarkMailsSeen()
    {
        GameManager gameManager = Singleton<GameManager>.instance;
        gameManager.ReceivedMail(EnumClass.EnumMailType.heart, mailList_.Count, null);
        gameManager.SetHeartMailCount(mailList_.Count);
    }

    private void MarkRewardsSeen()
    {
        GameManager gameManager = Singleton<GameManager>.instance;
        gameManager.ReceivedMail(EnumClass.EnumMailType.reward, rewardList_.Count, null);
        gameManager.SetRewardMailCount(rewardList_.Count);
    }

    /// <summary>
    /// The newest notice date, written as ServerManager.onNoticeGet writes it for the badge.
    /// </summary>
    private void MarkNoticesSeen(List<Server.Notice> notices)
    {
        if (notices.Count == 0)
        {
            return;
        }

        System.DateTime? createdAt = notices[0].CreatedAt;
        for (int i = 1; i < notices.Count; i++)
        {
            if (createdAt < notices[i].CreatedAt)
            {
                createdAt = notices[i].CreatedAt;
            }
        }

        Singleton<GameManager>.instance.SetNoticeMailCreationTime(createdAt.ToString());
    }

    #endregion
}
