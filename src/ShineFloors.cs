/*
 * On Awake, sets SP to this instance and refills floorList with Animators from this object and its
 * active children.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// GameCharacter.emissive 값 조정용..
/// </summary>
public class ShineFloors : MonoBehaviour
{
    public static ShineFloors SP;

    public List<Animator> floorList;

    private void Awake()
    {
        SP = this;
        floorList = new List<Animator>(GetComponentsInChildren<Animator>());
    }
}
