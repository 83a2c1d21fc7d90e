using System.Collections.Generic;
using UnityEngine;
using TMPro;

/// <summary>
/// The roster: one CharacterInfoItem per hero class and per monster kind of the stages, black
/// until CharacterManager records it as met, with its new badge. Touching a slot selects it and
/// shows its name; selecting clears its badge (CharacterInfoItem.SetSelected), for a hero also
/// the skill, weapon or armor it picked up, since its slot is where the player sees the hero.
/// </summary>
public class PopupCharacterInfo : PopupNormal
{
    [SerializeField]
    private Transform heroParent_;
    [SerializeField]
    private Transform monsterParent_;
    [SerializeField]
    private GameObject characterInfoItem_;
    [SerializeField]
    private TextMeshProUGUI nameText_;

    private CharacterInfoItem selected_;

    public override bool Init(Metadata metadata)
    {
        if (base.Init(metadata) == false)
            return false;

        // The kinds in the order the stages bring them; a skin is shared by every stage using it.
        List<HeroInfo> heroes = new List<HeroInfo>();
        List<MonsterInfo> monsters = new List<MonsterInfo>();
        for (int stage = 1; StageInfoList.SP.isExistInfo(stage); stage++)
        {
            StageInfoBundle bundle = StageInfoList.SP.GetStageInfo(stage).stageInfoBundle;
            foreach (StageHeroInfo heroInfo in bundle.GetStageHeroInfoList())
            {
                if (heroInfo.heroSkin != null && !heroes.Contains(heroInfo.heroSkin.heroInfo))
                    heroes.Add(heroInfo.heroSkin.heroInfo);
            }
            foreach (StageMonsterInfo monsterInfo in bundle.GetStageMonsterInfoList())
            {
                if (monsterInfo.monsterSkin != null && !monsters.Contains(monsterInfo.monsterSkin.monsterInfo))
                    monsters.Add(monsterInfo.monsterSkin.monsterInfo);
            }
        }
        heroes.Sort((a, b) => a.classType.CompareTo(b.classType));

        foreach (HeroInfo info in heroes)
        {
            AddItem(heroParent_, CharacterInfoItem.EnumCharacterType.hero, (int)info.classType, info.keyword,
                info.profileSprite, CharacterManager.IsHeroAppeared(info.classType));
        }
        foreach (MonsterInfo info in monsters)
        {
            AddItem(monsterParent_, CharacterInfoItem.EnumCharacterType.monster, CharacterManager.GetMonsterIndex(info.keyword), info.keyword,
                info.profileSprite, CharacterManager.IsMonsterAppeared(info.keyword));
        }
        return true;
    }

    private void AddItem(Transform parent, CharacterInfoItem.EnumCharacterType type, int index, string keyword, Sprite icon, bool isAppearance)
    {
        Transform slot = Instantiate(characterInfoItem_).transform;
        slot.SetParent(parent);
        slot.localScale = Vector3.one;
        slot.localPosition = Vector3.zero;

        CharacterInfoItem item = slot.GetComponent<CharacterInfoItem>();
        item.CharacterType = type;
        item.Index = index;
        item.IconSprite = icon;
        item.IsAppearance = isAppearance;
        item.SetSelected(false);
        item.UpdateNewIcon();
        item.SelectAction = (selected, isFirstSelected) => Select(selected, isFirstSelected, type, index, keyword);
    }

    private void Select(CharacterInfoItem item, bool isFirstSelected, CharacterInfoItem.EnumCharacterType type, int index, string keyword)
    {
        if (selected_ != null)
            selected_.SetSelected(false);
        selected_ = item;

        if (type == CharacterInfoItem.EnumCharacterType.hero)
        {
            for (GameManager.EnumHeroNewIconType newIcon = GameManager.EnumHeroNewIconType.skill; newIcon <= GameManager.EnumHeroNewIconType.armor; newIcon++)
            {
                if (GameManager.instance.IsNewHero(index, newIcon))
                    GameManager.instance.SetNewHero(index, newIcon, GameManager.EnumNewIcon.newIconOff);
            }
            item.UpdateNewIcon();
        }
        item.SetSelected(true, isFirstSelected);
        nameText_.text = DataManager.instance.GetVaule("name_" + keyword);
    }
}
