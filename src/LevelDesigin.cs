/*
 * After a half-second pause, sends a player who has not seen the opening cut scene into the first
 * stage, flagging the opening to play. Everyone else goes to the stage scene after any
 * StageInfoSender object is destroyed.
 */
using System.Collections;
using UnityEngine;

public class LevelDesigin : MonoBehaviour {
	// Use this for initialization
	void Start () {
		StartCoroutine(LoadStageScene());		
	}

    private IEnumerator LoadStageScene()
    {
        yield return new WaitForSeconds(0.5f);

        // If didn't play opening in tutorial. Just move to Game Scene
        if (!CutSceneManager.IsCutScenePlayed(EnumClass.EnumCutScene.opening))
        {
            LoadFirstStageForTutorial1();
            yield break;
        }

        // Destory stageInfoSender
        if (GameObject.Find("StageInfoSender") != null)
            Destroy(StageInfoSender.SP.gameObject);

        Singleton<GameManager>.instance.ChangeScene(Singleton<GameManager>.instance.SCENE_NAME_STAGE_SCENE);
    }

    private void LoadFirstStageForTutorial1()
    {
        TutorialManager.cOpeningCutSceneReserved = true;

        StageInitialInfo stage01Info = StageInfoList.SP.GetStageInfo("StageInfo0001");
        // If the first stage's info is missing, no scene change happens.
        if (stage01Info == null)
            return;

        StageInfoSender.SP.SetStageInfoBundle(stage01Info.stageInfoBundle);
        Singleton<GameManager>.instance.ChangeScene(Singleton<GameManager>.instance.SCENE_NAME_GAME_SCENE);
    }
}
