using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Field tiles of the stage (StageInfoBundle.tile1Info..tile3Info): from the start of play, each
/// usable tile kind is put between minCount and maxCount times, spread over the stage time, on the
/// lane of a live hero, ahead of the heroes. A hero walking over a tile gets its potion effects once
/// (GamePosion). Tiles left behind the heroes are removed.
/// </summary>
public class TileManager : MonoBehaviour
{
    public static TileManager SP;

    /// <summary>Where along the way from the hero start to the monster start a tile is put (0..1).</summary>
    public float spawnPositionRate = 0.6f;

    /// <summary>Tiles on the field with their lanes.</summary>
    private readonly List<KeyValuePair<GameObject, int>> tileList = new List<KeyValuePair<GameObject, int>>();
    private bool spawning;

    void Awake()
    {
        SP = this;
    }

    void Update()
    {
        if (PlayManager.SP == null)
            return;

        // Same rule as dropped items: 7 units behind the hero start of the lane.
        for (int i = tileList.Count - 1; i >= 0; i--)
        {
            GameObject tile = tileList[i].Key;
            if (tile == null)
            {
                tileList.RemoveAt(i);
                continue;
            }

            int lane = tileList[i].Value;
            if (tile.transform.position.x < PlayManager.SP.GetHeroStartPosition(lane).x - 7f)
            {
                tileList.RemoveAt(i);
                Destroy(tile);
            }
        }
    }

    public void StartSpawn()
    {
        if (spawning || StageInfoSender.SP == null)
            return;

        spawning = true;
        StageInfoBundle bundle = StageInfoSender.SP.GetStageInfoBundle();

        List<KeyValuePair<float, TileInfo>> schedule = new List<KeyValuePair<float, TileInfo>>();
        StageTileInfo[] tiles = { bundle.tile1Info, bundle.tile2Info, bundle.tile3Info };
        float stageTime = bundle.countTime > 0 ? bundle.countTime : 60f;

        foreach (StageTileInfo stageTile in tiles)
        {
            TileInfo info = stageTile.cTileInfo;
            if (info == null && stageTile.tileSkin != null)
                info = stageTile.tileSkin.tileInfo;
            if (!stageTile.usable || info == null)
                continue;

            int count = Random.Range(stageTile.minCount, stageTile.maxCount + 1);
            for (int i = 0; i < count; i++)
                schedule.Add(new KeyValuePair<float, TileInfo>(Random.Range(0f, stageTime * 0.8f), info));
        }

        schedule.Sort((a, b) => a.Key.CompareTo(b.Key));
        StartCoroutine(Spawn(schedule));
    }

    /// <summary>
    /// Puts each tile when its time (game time since the start) has come.
    /// </summary>
    private IEnumerator Spawn(List<KeyValuePair<float, TileInfo>> schedule)
    {
        float time = 0f;
        foreach (KeyValuePair<float, TileInfo> entry in schedule)
        {
            while (time < entry.Key)
            {
                yield return null;
                time += GameTimer.cDeltaTime;
            }

            MakeTile(entry.Value);
        }
    }

    private void MakeTile(TileInfo info)
    {
        GameObject prefab = info.prefab as GameObject;
        if (prefab == null || PlayManager.SP == null)
            return;

        int lane = PlayManager.SP.GetRandomLineIndex();
        if (lane < 0)
            return;

        Vector3 heroStart = PlayManager.SP.GetHeroStartPosition(lane);
        Vector3 monsterStart = PlayManager.SP.GetMonsterStartPosition(lane);
        Vector3 position = Vector3.Lerp(heroStart, monsterStart, spawnPositionRate);
        position.y = heroStart.y;
        position.z = heroStart.z;

        GameObject tile = Instantiate(prefab);
        tile.name = string.IsNullOrEmpty(info.keyword) ? prefab.name : info.keyword;
        tile.transform.position = position;
        tile.SetActive(true);

        GamePosion posion = tile.GetComponent<GamePosion>();
        if (posion != null)
            posion.cPosionEffectList = info.cPosionEffectList;

        tileList.Add(new KeyValuePair<GameObject, int>(tile, lane));

        if (HasHealing(info) && !TutorialManager.IsTutorialPlayed(TutorialManager.TutorialKind.RecoverHP) && GaugeView.SP != null)
        {
            Vector3 showPosition = GaugeView.SP.WorldToCanvas(position + new Vector3(0f, 0.5f, 0f), Camera.main, true);
            TutorialManager.ShowTutorial(TutorialManager.TutorialKind.RecoverHP, 0, showPosition);
        }
    }

    private static bool HasHealing(TileInfo info)
    {
        if (info.cPosionEffectList == null)
            return false;

        foreach (PosionEffect effect in info.cPosionEffectList)
        {
            if (effect.effectType == PosionEffect.EffectType.RecoverHP)
                return true;
        }
        return false;
    }
}
