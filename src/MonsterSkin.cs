using UnityEngine;

/// <summary>
/// Holds the authored MonsterInfo of a monster kind; stage entries point at it.
/// </summary>
public class MonsterSkin : MonoBehaviour
{
    public MonsterInfo monsterInfo;
}
