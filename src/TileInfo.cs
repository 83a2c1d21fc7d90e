using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Authored data of a field tile (held by a TileSkin): the object put on a lane and the potion
/// effects a hero gets once when stepping on it (heal, damage, faster or slower skill cooldown or
/// movement, avoidance).
/// </summary>
[Serializable]
public class TileInfo
{
    public string keyword = string.Empty;
    /// <summary>
    /// GameObject with GamePosion and a trigger collider.
    /// </summary>
    public UnityEngine.Object prefab;

    private List<PosionEffect> posionEffectList;

    public TileInfo()
    {
        posionEffectList = new List<PosionEffect>();
    }

    /// <summary>
    /// Deep-copies the effects.
    /// </summary>
    public TileInfo(TileInfo origin)
    {
        keyword = origin.keyword;
        prefab = origin.prefab;

        posionEffectList = new List<PosionEffect>();
        if (origin.posionEffectList != null)
        {
            foreach (PosionEffect effect in origin.posionEffectList)
                posionEffectList.Add(new PosionEffect(effect));
        }
    }

    public List<PosionEffect> cPosionEffectList
    {
        get { return posionEffectList; }
        set { posionEffectList = value; }
    }
}
