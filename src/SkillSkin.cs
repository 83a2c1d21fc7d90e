using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds an authored SkillInfo; its effects are the SkillEffectSkin components on the same object.
/// </summary>
public class SkillSkin : MonoBehaviour
{
    public SkillInfo skillInfo;

    /// <summary>
    /// Rebuilds the effect list from every SkillEffectSkin on this object, in component order; the
    /// entries are the skins' own instances.
    /// </summary>
    public void InitializeEffectList()
    {
        SkillEffectSkin[] skins = GetComponents<SkillEffectSkin>();
        skillInfo.cSkillEffectList = new List<SkillEffect>();
        foreach (SkillEffectSkin skin in skins)
        {
            skillInfo.cSkillEffectList.Add(skin.skillEffect);
        }
    }
}
