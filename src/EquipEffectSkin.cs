using UnityEngine;

/// <summary>
/// 장비 효과
/// </summary>
public class EquipEffectSkin : MonoBehaviour
{
    /// <summary>
    /// EquipmentSkin adds this very instance to its list, not a copy.
    /// </summary>
    public EquipEffect equipEffect = new EquipEffect();
}
