/*
 * Holds one friend row in a heart request list, with a toggle, nickname and thumbnail, plus the
 * user id and server friend records the list stores on it. A tap flips the toggle, plays a sound
 * and reports the new state to the registered callback. IsOn lets the owner read the choice back.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class HeartsRequestItem : MonoBehaviour
{
    [SerializeField]
    private Toggle toggleButton_;
    /// <summary>
    /// Setting isOn from code can fire the Toggle's own onValueChanged listeners, but not the
    /// ToggleIsOn callback.
    /// </summary>
    public bool ToggleButton {
        set { toggleButton_.isOn = value; }
    }
    [SerializeField]
    private Text nickname_;
    public string Nickname {
        set { nickname_.text = value; }
    }
    [SerializeField]
    private RawImage thumbnail_;
    public RawImage Thumbnail {
        get { return thumbnail_; }
    }

    public bool IsOn {
        get { return toggleButton_.isOn; }
    }

    private Action<bool> toggleIsOn_;
    public Action<bool> ToggleIsOn {
        set { toggleIsOn_ = value; }
    }

    private uint id_;
    public uint UserId
    {
        get { return id_; }
        set { id_ = value; }
    }

    private Server.Friend friend;
    public Server.Friend Friend
    {
        get
        {
            return friend;
        }
        set
        {
            friend = value;
        }
    }

    private Server.FBFriend fbFriend;
    public Server.FBFriend FBFriend
    {
        get
        {
            return fbFriend;
        }
        set
        {
            fbFriend = value;
        }
    }

    public void TouchButton() {
        // The toggle is flipped before the callback so the callback receives the new state.
        toggleButton_.isOn = !toggleButton_.isOn;
        SoundManager.instance.PlaySound(EnumClass.EffectSound.ui_button, 1f, EnumClass.SoundChannel.System);
        if (toggleIsOn_ != null) {
            toggleIsOn_(toggleButton_.isOn);
        }
    }
}
