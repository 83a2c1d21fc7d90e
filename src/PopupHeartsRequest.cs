/*
 * Shows a popup that lists friends as selectable items in two tabs and sends heart requests to the
 * selected friends. Init fills the labels and, once a social-network login exists, starts a short
 * delay before AddAllItem adds the items over several frames. A master toggle and the per-item
 * toggle callback keep a shared count of selected items in step. TouchRequestButton collects the
 * checked items from the visible tab, and RequestHeart issues one server request per in-game
 * friend. Each reply, success or error, lowers an outstanding counter, and the last one closes the
 * popup with a result message.
 */
using Parse;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PopupHeartsRequest : PopupNormal
{

    [SerializeField]
    protected TMPro.TextMeshProUGUI tabButtonText01_;
    [SerializeField]
    protected TMPro.TextMeshProUGUI tabButtonText02_;
    [SerializeField]
    protected GameObject fbGameObject_;
    [SerializeField]
    protected GameObject dddGameObject_;
    [SerializeField]
    protected UnityEngine.UI.Toggle toggleButton_;
    [SerializeField]
    protected TMPro.TextMeshProUGUI adviceText_;
    [SerializeField]
    protected TMPro.TextMeshProUGUI faceBookText_;
    [SerializeField]
    protected TMPro.TextMeshProUGUI requestText_;
    [SerializeField]
    protected TMPro.TextMeshProUGUI selectAllText_;
    [SerializeField]
    protected Transform fbContentParent_;
    [SerializeField]
    protected Transform dddContentParent_;
    [SerializeField]
    protected GameObject contentItem_;
    [SerializeField]
    protected GameObject facebookInterlocked_;
    [SerializeField]
    protected GameObject request_;
    [SerializeField]
    protected GameObject requestButton_;

    /// <summary>
    /// Holds the items of both tabs. Every Add method appends here, and the master toggle and
    /// TouchRequestButton walk the whole list.
    /// </summary>
    private List<HeartsRequestItem> itemList_;
    /// <summary>
    /// Number of items currently checked. Each Add method counts its new item as checked, matching
    /// the master toggle that Init turns on, so this equals itemList_.Count while everything is
    /// selected.
    /// </summary>
    private int itemIsOnCount_;

    /// <summary>
    /// Set by ItemToggleButtonIsOn just before it changes the master toggle. The ToggleButton
    /// setter then leaves the items alone and clears the flag.
    /// </summary>
    private bool isToggleButtonScriptOn_;

    /// <summary>
    /// Replies still outstanding for the current batch of server requests. It reaches zero when the
    /// last success or error callback arrives.
    /// </summary>
    private int requestedCount;
    /// <summary>
    /// Replies counted as success in the current batch. An error reading "MailAlreadyExists" also
    /// counts.
    /// </summary>
    private int requestSuccessCount;

    private List<string> facebookRequestList = new List<string>();
    private List<Server.Friend> serverRequestList = new List<Server.Friend>();


    [SerializeField]
    protected TabButtonController tabButtonController_;    

    /// <summary>
    /// Returns false without touching the UI if the base popup rejects the metadata. Without a
    /// social-network login, the item lists stay empty and the request controls stay hidden until
    /// AddAllItem finishes after a later friend sync.
    /// </summary>
    public override bool Init(Metadata metadata)
    {
        if (!base.Init(metadata))
        {
            return false;
        }

        if (metadata["tabButtonText01"] != null && tabButtonText01_ != null)
        {
            tabButtonText01_.text = metadata["tabButtonText01"].ToString();
        }
        if (metadata["tabButtonText02"] != null && tabButtonText02_ != null)
        {
            tabButtonText02_.text = metadata["tabButtonText02"].ToString();
        }

        // Starts with everything selected, which is why each added item increments itemIsOnCount_.
        toggleButton_.isOn = true;
        itemList_ = new List<HeartsRequestItem>();

        SetText();

        bool isFBLogin = ServerManager.instance.IsFacebookLoggedIn();
        if (!isFBLogin)
        {
            facebookInterlocked_.SetActive(true);
            requestButton_.SetActive(false);
            toggleButton_.gameObject.SetActive(false);
        }
        else
        {
            StartCoroutine(CheckFriends());
        }

        return true;
    }

    void OnDestroy()
    {
        itemList_.RemoveRange(0, itemList_.Count);
        itemList_ = null;
    }

    /// <summary>
    /// Each in-game friend gets two items, one in each tab's content parent, with a frame yielded
    /// after each friend. Social-network friends are capped at 200. With 350 of them, 200 distinct
    /// indices are drawn at random without replacement, by removing each picked index from a list
    /// of 0..349. With 150, all are added in order. The request controls are shown only after every
    /// item exists.
    /// </summary>
    IEnumerator AddAllItem()
    {
        List<Server.Friend> friendsList = ServerManager.instance.GetDDDFriendsList();

        for (int i = 0; i < friendsList.Count; ++i)
        {
            AddFBItem(friendsList[i]);
            AddDDDItem(friendsList[i]);
            yield return null;

            if (0 < i && i % 10 == 0)
            {
                yield return null;
            }

            if (0 < i && i % 10 == 0)
            {
                yield return null;
            }
        }

        List<Server.FBFriend> fbFriendsList = ServerManager.instance.cFbFriends;

        int countLimit = 200;
        int max = fbFriendsList.Count >= countLimit ? countLimit : fbFriendsList.Count;

        List<int> countListResult = new List<int>();

        if (max < fbFriendsList.Count)
        {
            List<int> countList = new List<int>();

            for (int i = 0; i < fbFriendsList.Count; ++i)
            {
                countList.Add(i);
            }

            for (int i = 0; i < max; ++i)
            {
                // The int overload of Random.Range excludes its upper bound, so pick is always a
                // valid index into the shrinking countList.
                int pick = global::UnityEngine.Random.Range(0, countList.Count);
                countListResult.Add(countList[pick]);
                countList.RemoveAt(pick);
            }
        }
        else
        {
            for (int i = 0; i < max; ++i)
            {
                countListResult.Add(i);
            }
        }

        for (int i = 0; i < max; ++i)
        {
            AddFBItem(fbFriendsList[countListResult[i]]);

            // Yields after every tenth item (i = 10, 20, …), so large lists are spread over
            // several frames.
            if (0 < i && i % 10 == 0)
            {
                yield return null;
            }
        }


        requestButton_.SetActive(true);
        toggleButton_.gameObject.SetActive(true);
    }

    public void AddDDDItem(Server.Friend friend)
    {
        if (friend == null)
        {
            return;
        }
        Transform item = Instantiate(contentItem_).transform;
        item.SetParent(dddContentParent_);
        item.localScale = Vector3.one;
        item.localPosition = Vector3.zero;

        // Wires the item's toggle to ItemToggleButtonIsOn, so every item click updates the shared
        // selection count.
        HeartsRequestItem requestItem = item.GetComponent<HeartsRequestItem>();
        requestItem.ToggleIsOn = ItemToggleButtonIsOn;
        requestItem.Friend = friend;
        requestItem.Nickname = friend.name;
        itemList_.Add(requestItem);
        Singleton<ServerManager>.instance.StartFetchTexture(requestItem.Thumbnail, friend.picture, true);
        ++itemIsOnCount_;
    }

    public void AddFBItem(Server.Friend friend)
    {
        if (friend == null)
        {
            return;
        }

        Transform item = Instantiate(contentItem_).transform;
        item.SetParent(fbContentParent_);
        item.localScale = Vector3.one;
        item.localPosition = Vector3.zero;

        HeartsRequestItem requestItem = item.GetComponent<HeartsRequestItem>();
        requestItem.ToggleIsOn = ItemToggleButtonIsOn;
        requestItem.Friend = friend;
        requestItem.Nickname = friend.name;
        itemList_.Add(requestItem);
        Singleton<ServerManager>.instance.StartFetchTexture(requestItem.Thumbnail, friend.picture, true);
        ++itemIsOnCount_;
    }

    public void AddFBItem(Server.FBFriend friend)
    {
        if (friend == null)
        {
            return;
        }
        Transform item = Instantiate(contentItem_).transform;
        item.SetParent(fbContentParent_);
        item.localScale = Vector3.one;
        item.localPosition = Vector3.zero;

        HeartsRequestItem requestItem = item.GetComponent<HeartsRequestItem>();
        requestItem.ToggleIsOn = ItemToggleButtonIsOn;
        requestItem.FBFriend = friend;
        requestItem.Nickname = friend.name;
        itemList_.Add(requestItem);
        // The thumbnail fetch is skipped when there is no picture address, but the item is still
        // listed and counted.
        if (!string.IsNullOrEmpty(friend.picture))
        {
            Singleton<ServerManager>.instance.StartFetchTexture(requestItem.Thumbnail, friend.picture, false);
        }
        ++itemIsOnCount_;
    }

    /// <summary>
    /// Sets neither Friend nor FBFriend, so TouchRequestButton never collects this item even when
    /// it is checked.
    /// </summary>
    public void AddTestItem()
    {
        Transform item = Instantiate(contentItem_).transform;
        item.SetParent(dddContentParent_);
        item.localScale = Vector3.one;
        item.localPosition = Vector3.zero;

        HeartsRequestItem requestItem = item.GetComponent<HeartsRequestItem>();
        requestItem.ToggleIsOn = ItemToggleButtonIsOn;
        requestItem.Nickname = "Test";
        Singleton<ServerManager>.instance.StartFetchTexture(requestItem.Thumbnail,
                                                      "https://graph.facebook.com/0000000000000000/picture",
                                                      true);
        itemList_.Add(requestItem);
        ++itemIsOnCount_;
    }

    private void SetText()
    {
        if (adviceText_ != null)
        {
            adviceText_.text = DataManager.instance.GetVaule("heart_label2");
        }
        if (faceBookText_ != null)
        {
            faceBookText_.text = DataManager.instance.GetVaule("facebook_interlocked");
        }
        if (requestText_ != null)
        {
            requestText_.text = DataManager.instance.GetVaule("heart_btn2");
        }
        if (selectAllText_ != null)
        {
            selectAllText_.text = DataManager.instance.GetVaule("heart_btn1");
        }
    }

    public void TouchTabButton01()
    {
        if (null == this.tabButtonController_)
        {
            this.tabButtonController_ = this.GetComponent<TabButtonController> ();
        }
        this.tabButtonController_.SelectTabButton(0);

        // Outline materials are reset on this tab's LocalizeText children before the panel is
        // activated below.
        foreach(LocalizeText localizeText in fbGameObject_.GetComponentsInChildren<LocalizeText>())
        {
            localizeText.ReserOutlineMaterial();
        }

        Singleton<SoundManager>.instance.PlaySound(EnumClass.EffectSound.ui_button, 1f, EnumClass.SoundChannel.System);
        fbGameObject_.SetActive(true);
        dddGameObject_.SetActive(false);
    }

    public void TouchTabButton02()
    {
        if (null == this.tabButtonController_)
        {
            this.tabButtonController_ = this.GetComponent<TabButtonController> ();
        }
        this.tabButtonController_.SelectTabButton(1);

        foreach(LocalizeText localizeText in dddGameObject_.GetComponentsInChildren<LocalizeText>())
        {
            localizeText.ReserOutlineMaterial();
        }

        Singleton<SoundManager>.instance.PlaySound(EnumClass.EffectSound.ui_button, 1f, EnumClass.SoundChannel.System);
        fbGameObject_.SetActive(false);
        dddGameObject_.SetActive(true);
    }

    public void TouchRequestButton()
    {        
        Singleton<SoundManager>.instance.PlaySound(EnumClass.EffectSound.ui_button, 1f, EnumClass.SoundChannel.System);
        
        requestedCount = 0;

        facebookRequestList.Clear();
        serverRequestList.Clear();

        // An in-game friend has an item in each tab, but the other tab's panel is inactive. The
        // activeInHierarchy check therefore collects only the visible tab's copy, with no
        // duplicates.
        for (int i = 0; i < itemList_.Count; ++i)
        {
            if (itemList_[i].gameObject.activeInHierarchy && itemList_[i].IsOn)
            {
                if (itemList_[i].Friend != null)
                {
                    // In-game friends are requested through their linked social-network id and
                    // through their server record.
                    facebookRequestList.Add(itemList_[i].Friend.friendee.facebookId);
                    serverRequestList.Add(itemList_[i].Friend);
                }
                else if (itemList_[i].FBFriend != null)
                {
                    facebookRequestList.Add(itemList_[i].FBFriend.id);
                }
            }
        }

        RequestHeartToFacebook();
        RequestHeart();
    }

    private void RequestHeartToFacebook()
    {
        if (facebookRequestList == null)
        {
            return;
        }

        if (facebookRequestList.Count == 0)
        {
            return;
        }

        // Takes at most 50 ids per call and removes them from the front of the list. For example,
        // 120 ids leave 70 behind.
        int count = facebookRequestList.Count >= 50 ? 50 : facebookRequestList.Count;

        List<string> inviteList = facebookRequestList.GetRange(0, count);
        facebookRequestList.RemoveRange(0, count);
        
    }

    // request hearts from server friends
    private void RequestHeart()
    {
        // Both counters are reset here, before any request is sent, so callbacks from this batch
        // count against a clean total.
        requestSuccessCount = 0;
        requestedCount = serverRequestList.Count;
        if (0 < serverRequestList.Count)
        {
            // Starts the server wait state with 15.0f. onHeartRequest or errorHeartRequest ends it
            // once requestedCount drops to zero.
            ServerManager.instance.StartWaitingServer(15.0f);

            for (int i = 0; i < serverRequestList.Count; ++i)
            {
                ServerManager.instance.RequestHeart(serverRequestList[i]);
            }
        }
        else
        {
            ServerManager.instance.ShowMessagePopup(
                DataManager.instance.GetVaule("heart_label1"),
                string.Empty, null, null);
        }
    }

    /// <summary>
    /// Success callback for one request. Only the reply that brings requestedCount to zero closes
    /// the popup and shows the request message.
    /// </summary>
    public void onHeartRequest()
    {
        --requestedCount;
        ++requestSuccessCount;
        if (requestedCount == 0)
        {
            PopupManager.instance.CloseLastPopup();
            ServerManager.instance.EndWaitingServer(
                DataManager.instance.GetVaule("heartrequest_msg"),
                string.Empty, null, null);
        }
    }

    /// <summary>
    /// Error callback for one request. "MailAlreadyExists" still counts as a success. For example,
    /// with three replies being one success, one "MailAlreadyExists" and one other error,
    /// requestSuccessCount ends at 2 and the success message is shown. Only when every reply failed
    /// is the exception title shown instead.
    /// </summary>
    public void errorHeartRequest(object data)
    {
        --requestedCount;
        if (data.ToString() == "MailAlreadyExists")
        {
            ++requestSuccessCount;
        }

        Debug.Log("errorHeartRequest : " + data.ToString());
        if (requestedCount == 0)
        {
            PopupManager.instance.CloseLastPopup();
            if (0 < requestSuccessCount)
            {
                ServerManager.instance.EndWaitingServer(
                    DataManager.instance.GetVaule("heartrequest_msg"),
                    string.Empty, null, null);
            }
            else
            {
                ServerManager.instance.EndWaitingServer(
                    DataManager.instance.GetVaule("shop_event_exception_title"),
                    string.Empty, null, null);
            }
        }
    }

    /// <summary>
    /// The setter plays a sound only when the state actually changes. Unless ItemToggleButtonIsOn
    /// set the flag, it forces every item to the new value and sets the count to all items or to
    /// zero.
    /// </summary>
    public bool ToggleButton
    {
        get { return toggleButton_.isOn; }
        set
        {
            if (toggleButton_.isOn != value)
            {
                Singleton<SoundManager>.instance.PlaySound(EnumClass.EffectSound.ui_button, 1f, EnumClass.SoundChannel.System);
            }

            toggleButton_.isOn = value;

            if (itemList_ != null && !isToggleButtonScriptOn_)
            {
                if (value)
                {
                    itemIsOnCount_ = itemList_.Count;
                }
                else
                {
                    itemIsOnCount_ = 0;
                }

                for (int i = 0; i < itemList_.Count; ++i)
                {
                    itemList_[i].ToggleButton = value;
                }
            }
            isToggleButtonScriptOn_ = false;
        }
    }

    /// <summary>
    /// Moves the count by one, then syncs the master toggle. For example, with 5 items all on,
    /// unchecking one gives 4 ≠ 5, so the master toggle turns off. Checking it again gives 5 and
    /// turns the master toggle back on. The flag is set first so the ToggleButton setter does not
    /// push that change back onto the items.
    /// </summary>
    public void ItemToggleButtonIsOn(bool isOn)
    {
        if (isOn)
        {
            ++itemIsOnCount_;
        }
        else
        {
            --itemIsOnCount_;
        }

        if (toggleButton_.isOn == false && itemIsOnCount_ == itemList_.Count)
        {
            isToggleButtonScriptOn_ = true;
            toggleButton_.isOn = true;
        }
        else if (toggleButton_.isOn == true && itemIsOnCount_ != itemList_.Count)
        {
            isToggleButtonScriptOn_ = true;
            toggleButton_.isOn = false;

        }  
    }

    public void TouchFacebookButton()
    {
        // Shows an offline message and does nothing else when the server manager isn't initialized
        // or the device has no network.
        if (!ServerManager.instance.Initialized() || Application.internetReachability == NetworkReachability.NotReachable)
        {
            PopupManager.instance.OpenMessage(DataManager.instance.GetVaule("alert_offline"), PopupManager.instance.CloseLastPopup);
            return;
        }

        bool isFBLogin = ServerManager.instance.IsFacebookLoggedIn();
        if (!isFBLogin)
        {
            Singleton<SoundManager>.instance.PlaySound(EnumClass.EffectSound.ui_button, 1f, EnumClass.SoundChannel.System);

            ServerManager.instance.FacebookLogin();

            // The interlock panel is hidden as soon as login starts. errorLinkFacebook shows it
            // again if linking fails.
            facebookInterlocked_.SetActive(false);
        }
    }

    /// <summary>
    /// Reloads the lists after a friend sync through the same delayed path that Init uses.
    /// </summary>
    public void onFriendSyncComplete()
    {
        StartCoroutine(CheckFriends());
    }

    IEnumerator CheckFriends()
    {
        // The half-second delay runs before items are built. AddAllItem then reads the friend
        // lists from ServerManager.
        yield return new WaitForSeconds(0.5f);
        StartCoroutine(AddAllItem());
    }

    public void errorLinkFacebook(object data)
    {
        facebookInterlocked_.SetActive(true);
    }
}
