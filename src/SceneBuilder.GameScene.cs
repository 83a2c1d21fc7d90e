using UnityEngine;

public static partial class SceneBuilder
{
    static void BuildGameScene()
    {
        Add<GameSceneUI>("GameSceneUI");
    }
}
