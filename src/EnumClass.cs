/// <summary>
/// Holds the game's shared enums as nested types, with no members of its own. Members take numeric
/// values from declaration order unless set, so inserting or reordering members shifts every value
/// after them. Wherever a max member appears, it equals the count of entries declared before it.
/// </summary>
public class EnumClass
{
	public enum EnumLanguage
	{
		/// <summary>
		/// Language and language-code entries pair up by value from 0 to 14, so one converts to the
		/// other by casting through int.
		/// </summary>
		english = 0,
		french = 1,
		german = 2,
		spanish = 3,
		italian = 4,
		portuguess = 5,
		turkish = 6,
		russian = 7,
		indonesian = 8,
		arabic = 9,
		chinese = 10,
		japanese = 11,
		korean = 12,
		vietnamese = 13,
		thai = 14,
		max = 15
	}

	public enum EnumLanguageCode
	{
		eng = 0,
		fre = 1,
		ger = 2,
		spa = 3,
		ita = 4,
		por = 5,
		tur = 6,
		rus = 7,
		ind = 8,
		ara = 9,
		chi = 10,
		jap = 11,
		kor = 12,
		vie = 13,
		tha = 14,
		max = 15
	}

	public enum EnumCutScene
	{
		/// <summary>
		/// none is -1, so opening is 0 and chapter starts and ends follow in pairs up to ending at
		/// 21.
		/// </summary>
		none = -1,
		opening,
		chapterStart01,
		chapterEnd01,		
		chapterStart02,
		chapterEnd02,
		chapterStart03,
		chapterEnd03,
		chapterStart04,
		chapterEnd04,
		chapterStart05,
		chapterEnd05,
		chapterStart06,
		chapterEnd06,
		chapterStart07,
		chapterEnd07,
		chapterStart08,
		chapterEnd08,
		chapterStart09,
		chapterEnd09,
		chapterStart10,
		chapterEnd10,
		ending
	}

	public enum EnumStoreItemList
	{
		heartAdd,
		timeAdd,
		revival,
		fixedTerm_24,
		max
	}

	public enum EnumStorePackage
	{
		package01,
		package03,
		fever_30m,
		fever_1h,
		max
	}

	public enum EnumStoreGemList
	{
		ads,
		gem_tier_1,
		gem_tier_5,
		gem_tier_10,
		gem_tier_20,
		gem_tier_50,
		gem_tier_60,
		max
	}

	public enum PurchaseItemRequest
	{
		item_time,
		item_revive,
		item_starter_pkg,
		item_master_pkg,
		item_halloffame_pkg,
		None
	}

	public enum PurchaseGemRequest
	{
		/// <summary>
		/// None sits at 8, and the entries after it take 9 onward.
		/// </summary>
		whed_devildecides_tier_1,
		whed_devildecides_tier_5,
		whed_devildecides_tier_20,
		whed_devildecides_tier_60,
		whed_devildecides_tier_1_bonus,
		whed_devildecides_tier_5_bonus,
		whed_devildecides_tier_20_bonus,
		whed_devildecides_tier_60_bonus,
		None,
		gem_ad,
		whed_comeback_1day,
		whed_comeback_2day,
		whed_comeback_3day,
		whed_comeback_4day,
		whed_comeback_5day,
		whed_comeback_6day
	}

	public enum PurchaseFunctionRequest
	{
		func_stage_pass,
		func_time_plus,
		func_revive,
		func_heart_1,
		func_heart_2,
		func_heart_3,
		func_heart_4,
		func_heart_5,
		func_heart_6,
		func_heart_7,
		func_half_heart_24,
		func_fever_30m,
		func_fever_1h,
		func_fever_2h,
		None
	}

	public enum PurchaseFunctionResult
	{
		/// <summary>
		/// None is 8 here but 14 in PurchaseFunctionRequest, so request and result values do not
		/// match by number.
		/// </summary>
		time_plus,
		revive,
		heart_fill,
		stage_pass,
		half_heart_24,
		fever_30m,
		fever_1h,
		fever_2h,
		None
	}

	public enum CompensateFunctionReuest
	{
		daily,
		ads
	}

	public enum BenefitAdsType
	{
		revive,
		heart,
		gem,
		None
	}

	public enum AdsWatchable
	{
		/// <summary>
		/// unknown is 0, the default value of this enum.
		/// </summary>
		unknown,
		can,
		cannot
	}

	public enum HeroWeaponList
	{
		/// <summary>
		/// Values come from declaration order, not the digits in the names: weapon_0009 is 3 and
		/// weapon_0007 is 4.
		/// </summary>
		weapon_0001,
		weapon_0003,
		weapon_0005,
		weapon_0009,
		weapon_0007
	}

	public enum HeroArmorList
	{
		/// <summary>
		/// Ordered like HeroWeaponList, with armor_0009 at 3 and armor_0007 at 4.
		/// </summary>
		armor_0001,
		armor_0003,
		armor_0005,
		armor_0009,
		armor_0007
	}

	public enum EnumSettingItemType
	{
		staffRoll,
		openingReplay,
		/// <summary>
		/// staffRoll is 0 and openingReplay 1, so chapter replays start at 2.
		/// </summary>
		chapterStartRePlay01,
		chapterEndRePlay01,
		chapterStartRePlay02,
		chapterEndRePlay02,
		chapterStartRePlay03,
		chapterEndRePlay03,
		chapterStartRePlay04,
		chapterEndRePlay04,
		chapterStartRePlay05,
		chapterEndRePlay05,
		chapterStartRePlay06,
		chapterEndRePlay06,
		chapterStartRePlay07,
		chapterEndRePlay07,
		chapterStartRePlay08,
		chapterEndRePlay08,
		chapterStartRePlay09,
		chapterEndRePlay09,
		chapterStartRePlay10,
		endingReplay,
		max
	}

	public enum ConfirmButtonType
	{
		gem,
		time,
		reivive,
		None
	}

	public enum AchievementType
	{
		warriorKillSlime,
		warriorKillLizard,
		wizardKillLowMagDef,
		wizardSufferMagAtk,
		druidKillMon,
		archerKillMon,
		archerKillLowPhysDef,
		ThiefCritKillMon,
		ThiefAvoidAtk,
		clearWithTimeZero,
		clearWithTime30,
		clearWithFirstBoss,
		clearWithLastBoss,
		clearWithAllHero,
		killFrozenMon,
		killStunMon,
		wizardAppear,
		druidAppear,
		archerAppear,
		thiefAppear,
		askHeart,
		clearStage02,
		clearChapter01,
		clearChapter02,
		clearChapter03,
		clearChapter04,
		clearChapter05,
		clearChapter06,
		clearChapter07,
		clearChapter08,
		clearChapter09,
		clearChapter10,
		tutorialSummon,
		tutorialTimeOut,
		tutorialPosion,
		tutorialEquip,
		tutorialSkill,
		tutorialMissItem,
		tutorialBoss,
		tutorialStageFail,
		tutorialRecoverHP,
		/// <summary>
		/// Entries after max take 42 onward, outside the 0 to 40 range that max counts.
		/// </summary>
		max,
		achievement_challenge_capital,
		achievement_challenge_castle_gold,
		achievement_challenge_uniform,
		achievement_challenge_animal_war,
		achievement_challenge_red_sea,
		achievement_challenge_sea,
		achievement_dialog,
		achievement_cg,
		achievement_campaign
	}

	public enum AchievementGroup
	{
		challenge,
		progress
	}

	public enum MonsterList
	{
		mon_0001,
		mon_0002,
		mon_0003,
		mon_0004,
		mon_0005,
		mon_0006,
		mon_0007,
		mon_0008,
		mon_0009,
		mon_0010,
		mon_0011,
		mon_1001,
		mon_1002,
		mon_1003,
		mon_1004,
		mon_1005,
		mon_1006,
		mon_1007,
		mon_1008,
		mon_1009,
		mon_1010
	}

	public enum EnumMailType
	{
		heart,
		reward,
		notice
	}

	public enum EffectSound
	{
		/// <summary>
		/// None is explicitly 0, and the rest count up from 1 in declaration order.
		/// </summary>
		None = 0,
		ch_fall,
		ch_buff,
		ch_shield,
		ch_summon,
		ch_hero_down,
		pc_001_atk,
		pc_001_skl1_cast,
		pc_001_skl1_ef,
		pc_001_skl2_cast,
		pc_001_skl2_ef,
		pc_001_skl3_cast,
		pc_001_skl3_ef,
		pc_002_atk,
		pc_002_skl1_cast,
		pc_002_skl1_throw,
		pc_002_skl1_ef,
		pc_002_skl2_cast,
		pc_002_skl2_throw,
		pc_002_skl2_ef,
		pc_002_skl4_cast,
		pc_002_skl4_ef,
		pc_002_skl3_cast,
		pc_002_skl3_ef,
		pc_003_atk,
		pc_003_skl1_cast,
		pc_003_skl2_cast,
		pc_003_skl3_cast,
		pc_003_skl3_ef,
		pc_003_skl4_cast,
		pc_003_skl4_ef,
		pc_004_skl1_cast,
		pc_004_skl1_ef,
		pc_004_skl2_cast,
		pc_004_skl2_ef,
		pc_004_skl3_cast,
		pc_004_skl3_ef,
		pc_005_atk,
		pc_005_skl1_cast,
		pc_005_skl2_cast,
		pc_005_skl2_ef,
		pc_005_skl3_cast,
		pc_005_skl3_ef,
		transform,
		ui_button,
		ui_purchase,
		ui_alert,
		ui_star,
		stage_win,
		stage_lose,
		stage_gotExp,
		stage_lvUp,
		stage_gotItem,
		stage_timeover,
		stage_addTime,
		stage_appearance,
		stage_gotPotion,
		ui_heart,
		ui_unlock,
	}

	public enum SoundChannel
	{
		/// <summary>
		/// The channel passed alongside an effect sound; DropItem plays its pickup sounds on
		/// System.
		/// </summary>
		System,
		Skill,
		Nomal
	}
}
