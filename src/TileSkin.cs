using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds an authored TileInfo; its effects are the PosionEffectSkin components on the same object.
/// </summary>
public class TileSkin : MonoBehaviour
{
    public TileInfo tileInfo;

    public void InitializeEffectList()
    {
        PosionEffectSkin[] skins = GetComponents<PosionEffectSkin>();
        tileInfo.cPosionEffectList = new List<PosionEffect>();
        foreach (PosionEffectSkin skin in skins)
        {
            tileInfo.cPosionEffectList.Add(skin.posionEffect);
        }
    }
}
