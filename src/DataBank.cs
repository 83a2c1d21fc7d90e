using UnityEngine;
using System;
using System.IO;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;


[Serializable]
public class AchievementData
{
	public EnumClass.AchievementType achievementType_;
	public EnumClass.AchievementGroup achievementGroup_;

	public bool isCountReset_;						// true : 본인 달성률을 달성하는 시점에 0으로 갱신
													// false : 본인의 달성률을 유지함.

	public AchievementInfomation[] achievementInfomation_;

	/// <summary>
	/// The count so far, kept in PlayerPrefs under ACHIEVEMENT_COUNT and the type's name.
	/// </summary>
	public int Count
	{
		get { return PlayerPrefs.GetInt("ACHIEVEMENT_COUNT" + achievementType_, 0); }
		set { PlayerPrefs.SetInt("ACHIEVEMENT_COUNT" + achievementType_, value); }
	}

	/// <summary>
	/// The server's id of a step: the type's name and the step's number from 1, for example
	/// "warriorKillSlime_2" (ServerManager.onAchieveGet reads it back).
	/// </summary>
	public static string GetAchieveId(EnumClass.AchievementType type, int step)
	{
		return type + "_" + (step + 1);
	}
}

/// <summary>
/// The achievements (Resources/AchievementDataList), one AchievementData per type that is counted.
/// </summary>
public class AchievementDataList : Singleton<AchievementDataList>
{
	public List<AchievementData> achievementDataList_;

	void Awake()
	{
		achievementDataList_ = JsonManager.JsonDeserialize<List<AchievementData>>(Resources.Load<TextAsset>("AchievementDataList").text);
	}

	public AchievementData GetAchievementData(EnumClass.AchievementType type)
	{
		return achievementDataList_.Find(data => data.achievementType_ == type);
	}

	/// <summary>
	/// Null for a type or step that is not in the list.
	/// </summary>
	public AchievementInfomation GetAchievementInfomation(EnumClass.AchievementType type, int step)
	{
		AchievementData data = GetAchievementData(type);
		if (data == null || data.achievementInfomation_.Length <= step)
			return null;
		return data.achievementInfomation_[step];
	}
}

/// <summary>
/// 1. 고정된 데이터를 저장합니다.
/// 2. 저장된 데이터를 소비 혹은 불러옵니다.
/// </summary>
public static class DataBank
{
    private static readonly string heroDataFileName = "/savedHeroDatas.gd";
    private static readonly string stageDataFileName = "/savedStageDatas.gd";

    public static List<HeroData> heroDatas = new List<HeroData>();
    public static List<StageData> stageDatas = new List<StageData>();

    #region 용병

    // 저장
    public static void SaveHeroDatas()
    {
        // 파일을 만들음.
        FileStream _file = File.Create(Application.persistentDataPath + heroDataFileName);

        // 바이너리 포맷 객체 생성
        BinaryFormatter _bf = new BinaryFormatter();

        List<HeroDataSet> _heroDataSets = new List<HeroDataSet>();
        foreach (HeroData _heroData in heroDatas)
        {
            _heroDataSets.Add(_heroData.MakeHeroDataSet());
        }

        try
        {
            _bf.Serialize(_file, _heroDataSets);
        }
        catch (SerializationException _e)
        {
            Debug.Log("Failed to serialize. Reason: " + _e.Message);
            throw;
        }
        finally
        {
            _file.Close();
        }
    }

    public static void LoadHeroDatas()
    {
        if (File.Exists(Application.persistentDataPath + heroDataFileName))
        {
            FileStream _file = File.Open(Application.persistentDataPath + heroDataFileName, FileMode.Open);
            List<HeroDataSet> _heroDataSetList = null;

            try
            {
                BinaryFormatter _bf = new BinaryFormatter();
                _bf.Binder = new SaveDataBinder();
                _heroDataSetList = (List<HeroDataSet>)_bf.Deserialize(_file);

                if(_heroDataSetList != null)
                {
                    heroDatas.Clear();

                    foreach (HeroDataSet _heroDataSet in _heroDataSetList)
                    {
                        // 이미 같은 클래스인 데이터가 존재하면, 생성하지 않는다.
                        bool _isExist = false;
                        foreach (HeroData _heroData in heroDatas)
                        {
                            if (_heroDataSet.classType == (int)_heroData.classType)
                            {
                                _isExist = true;
                            }
                        }
                             
                        if(!_isExist)
                            heroDatas.Add(new HeroData(_heroDataSet));
                    }
                }
            }
            catch (SerializationException _e)
            {
                Debug.Log("Failed to deserialize. Reason: " + _e.Message);
                throw;
            }
            finally
            {
                _file.Close();
            }
        }
    }

    public static void InitializeHeroDatas()
    {
        heroDatas.Clear();

        SaveHeroDatas();
    }

    public static HeroData GetHeroData(Hero.ClassType classType)
    {
        return heroDatas.Find(heroData => heroData.classType == classType);
    }

    public static HeroData MakeHeroData(Hero.ClassType classType)
    {
        HeroData _data = GetHeroData(classType);

        if(_data == null)
        {
            _data = new HeroData();
            _data.classType = classType;

            heroDatas.Add(_data);
        }

        return _data;
    }

    #endregion

    #region 스테이지

    // 저장
    public static void SaveStageDatas()
    {
        // 파일을 만들음.
        FileStream _file = File.Create(Application.persistentDataPath + stageDataFileName);

        // 바이너리 포맷 객체 생성
        BinaryFormatter _bf = new BinaryFormatter();

        List<StageDataSet> _stageDataSets = new List<StageDataSet>();

        foreach(StageData _stageData in stageDatas)
        {
            _stageDataSets.Add(_stageData.MakeStageDataSet());
        }

        try
        {
            _bf.Serialize(_file, _stageDataSets);
        }
        catch (SerializationException _e)
        {
            Debug.Log("Failed to serialize. Reason: " + _e.Message);
            throw;
        }
        finally
        {
            _file.Close();
        }
    }

    public static void LoadStageDatas()
    {
        if (File.Exists(Application.persistentDataPath + stageDataFileName))
        {
            FileStream _file = File.Open(Application.persistentDataPath + stageDataFileName, FileMode.Open);
            List<StageDataSet> _stageDataSetList = null;

            try
            {
                BinaryFormatter _bf = new BinaryFormatter();
                _bf.Binder = new SaveDataBinder();
                _stageDataSetList = (List<StageDataSet>)_bf.Deserialize(_file);

                if (_stageDataSetList != null)
                {
                    stageDatas.Clear();

                    foreach (StageDataSet _stageDataSet in _stageDataSetList)
                    {
                        stageDatas.Add(new StageData(_stageDataSet));
                    }

                    // 정렬
                    stageDatas.Sort((x, y) => x.cIndex.CompareTo(y.cIndex));
                }
            }
            catch (SerializationException _e)
            {
                Debug.Log("Failed to deserialize. Reason: " + _e.Message);
                throw;
            }
            finally
            {
                _file.Close();
            }
        }

        if(stageDatas.Count == 0)
        {
            StageData _stageData = new StageData();
            _stageData.cIndex = 0;

            stageDatas.Add(_stageData);
        }
    }

    public static void InitializeStageDatas()
    {
        stageDatas.Clear();
        stageDatas.Add(new StageData());

        SaveStageDatas();
    }

    public static StageData GetSatageData(int index)
    {
        StageData _data = null;

        if(stageDatas.Count <= index)
        {
            _data = new StageData();
            _data.cIndex = index;

            stageDatas.Add(_data);
        }
        else
        {
#if UNITY_EDITOR
            if (stageDatas[index].cIndex != index)
                Debug.LogError("Stage Data Error. index : " + index);
#endif

            _data = stageDatas[index];
        }
        
        return _data;
    }

    public static bool IsStageClear(int index)
    {
        // 마지막 스테이지가 아니면, 클리어
        if (stageDatas.Count-1 > index)
            return true;

        // 현재 마지막 스테이지인 경우, Clear 여부로 판별
        if (stageDatas.Count-1 == index && stageDatas[index].cCleared)
            return true;

        return false;
    }

    /// <summary>
    /// 현재 유저가 플레이 중인 가장 높은 스테이지를 가져옵니다.
    /// 마지막 스테이지까지 클리어하였다면 -1을 반환함.
    /// </summary>
    public static int GetPlayHighestStage()
    {
        if(stageDatas[stageDatas.Count-1].cCleared)
        {
            // 모두 깼다...
            return -1;
        }

        return stageDatas.Count - 1;
    }

    /// <summary>
    /// 현재 유저가 체험판을 이용할 수 있는 유저인지 여부를 반환함.
    /// 10스테이지 미만인 경우, 체험판 이용 가능
    /// </summary>
    public static bool IsTrialVisibleUser()
    {
        int _highestStage = DataBank.GetPlayHighestStage();
        if(0 <= _highestStage && _highestStage < 10)
        {
            return true;
        }

        return false;
    }

    #endregion

    public static void SaveGameDatas()
    {
        SaveStageDatas();
        SaveHeroDatas();
    }

    public static void LoadGameDatas()
    {
        LoadStageDatas();
        LoadHeroDatas();
    }

    public static void InitializeGameDatas()
    {
        InitializeStageDatas();
        InitializeHeroDatas();
    }

    // 저장 파일에서 허용된 타입만 복원합니다.
    private sealed class SaveDataBinder : SerializationBinder
    {
        private static readonly Type[] allowedTypes = new Type[]
        {
            typeof(List<HeroDataSet>), typeof(HeroDataSet), typeof(HeroDataSet[]),
            typeof(List<StageDataSet>), typeof(StageDataSet), typeof(StageDataSet[])
        };

        public override Type BindToType(string assemblyName, string typeName)
        {
            Type _type = Type.GetType(typeName + ", " + assemblyName);
            if (_type != null && Array.IndexOf(allowedTypes, _type) >= 0)
                return _type;

            throw new SerializationException("Unexpected type in save data: " + typeName);
        }
    }
}
