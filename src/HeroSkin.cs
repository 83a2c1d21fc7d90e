using UnityEngine;

/// <summary>
/// Holds the authored HeroInfo of a hero class; stage entries point at it.
/// </summary>
public class HeroSkin : MonoBehaviour
{
    public HeroInfo heroInfo;
}
