/*
 * Holds static experience formulas for the current stage. InitForStageInfo must run first, storing
 * the per-monster share and the stage level from which kill and clear rewards derive. Each level
 * needs 10% more than the last. A stage's reward is that level's requirement, split 40% across the
 * monster value and 60% on clear. Each level a hero stands above the stage halves it.
 */
using UnityEngine;

public static class ExpCalculator
{
	static float levelStartExp = 50;
	static float levelExpRate = 1.1f;
	
	static double oneMonsterRate = 0d;
	static int stageLevel = 0;
	
	static double stageMaxExp = 0;
	static double stageMaxKillOffer = 0;
	static double stageMaxClearOffer = 0;
	
	public static void InitForStageInfo(int monsterValue, int level)
	{
		SetStageTotalValueOfMonster(monsterValue);
		SetStageLevel(level);
	}
	
	static void SetStageTotalValueOfMonster(int value)
	{
		// Zero leaves the kill offer at zero, so kills yield only the 0.01 floor.
		if (value == 0)
		{
			oneMonsterRate = 0d;
			return;
		}
		
		oneMonsterRate = 1d / (double)value;

		RefreshOfferExp();
	}
	
	static void SetStageLevel(int level)
	{
		stageLevel = level;
		
		stageMaxExp = GetMaxExpForNextLevel(stageLevel);
		
		RefreshOfferExp();
	}
	
	static void RefreshOfferExp()
	{
		stageMaxKillOffer = stageMaxExp * 0.4f * oneMonsterRate;
		stageMaxClearOffer = stageMaxExp * 0.6f;
	}
	
    public static double GetKillExp(int heroLevel, bool isBoss)
    {
        // Example: stage level 3 needs 60.5, so with monster value 10 a kill offers 2.42. A level
        // 4 hero then gets 1.21 + 0.01 = 1.22, and a boss 6.05 + 0.01 = 6.06.
        double exp = stageMaxKillOffer * Mathf.Pow(0.5f, heroLevel - stageLevel);

        if (isBoss)
            exp *= 5d;

        return exp + 0.01d;
    }

    public static double GetClearExp(int heroLevel)
    {
        double exp = stageMaxClearOffer * Mathf.Pow(0.5f, heroLevel - stageLevel);
        return exp + 0.01d;
    }

    public static double GetMaxExpForNextLevel(int level)
    {
        double exp = levelStartExp;

        // Level 1 or below returns 50, and level 3 returns 50 × 1.1 × 1.1 = 60.5.
        for (int i = 1; i < level; i++)
        {
            exp *= levelExpRate;
        }

        return exp;
    }
}
