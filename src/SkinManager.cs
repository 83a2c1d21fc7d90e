using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Catalogue of every weapon, armor and skill skin, looked up by item keyword; saved hero data
/// stores only the keywords of a hero's equipment and skill.
/// </summary>
public class SkinManager : MonoBehaviour
{
    public static SkinManager SP;

    public List<EquipmentSkin> weaponSkinList;
    public List<EquipmentSkin> armorSkinList;
    public List<SkillSkin> skillSkinList;

    void Awake()
    {
        SP = this;
    }

    /// <summary>
    /// Null for an empty or unknown keyword. The skin's effect list is built before it is returned,
    /// because copying its info needs the list.
    /// </summary>
    public EquipmentSkin GetWeaponSkin(string keyword)
    {
        return FindEquipmentSkin(weaponSkinList, keyword);
    }

    public EquipmentSkin GetArmorSkin(string keyword)
    {
        return FindEquipmentSkin(armorSkinList, keyword);
    }

    public SkillSkin GetSkillSkin(string keyword)
    {
        if (string.IsNullOrEmpty(keyword) || skillSkinList == null)
            return null;

        foreach (SkillSkin skin in skillSkinList)
        {
            if (skin == null || skin.skillInfo == null || skin.skillInfo.keyword != keyword)
                continue;

            // The effects live on SkillEffectSkin components; a list set by code is kept when
            // there are none.
            if (skin.skillInfo.cSkillEffectList == null || skin.GetComponents<SkillEffectSkin>().Length > 0)
                skin.InitializeEffectList();
            return skin;
        }
        return null;
    }

    private EquipmentSkin FindEquipmentSkin(List<EquipmentSkin> list, string keyword)
    {
        if (string.IsNullOrEmpty(keyword) || list == null)
            return null;

        foreach (EquipmentSkin skin in list)
        {
            if (skin == null || skin.equipmentInfo == null || skin.equipmentInfo.keyword != keyword)
                continue;

            if (skin.equipmentInfo.cEquipEffectList == null || skin.GetComponents<EquipEffectSkin>().Length > 0)
                skin.InitializeEffectList();
            return skin;
        }
        return null;
    }
}
