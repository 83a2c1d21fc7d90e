using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A button with its on and off sprites.
/// </summary>
[System.Serializable]
public class ChangeSpriteButtonImage
{
    public Button button_;
    public Sprite on_;
    public Sprite off_;
}
