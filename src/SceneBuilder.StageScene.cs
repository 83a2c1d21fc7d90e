using UnityEngine;

public static partial class SceneBuilder
{
    static void BuildStageScene()
    {
        if (StageInfoSender.SP == null)
            Add<StageInfoSender>("StageInfoSender");

        GameObject device = Make("DeviceManager");
        DeviceManager deviceManager = device.AddComponent<DeviceManager>();
        deviceManager.versionTextAsset = Asset("Version");
        deviceManager.logTextAsset = Asset("UpdateLog");
        device.SetActive(true);

        GameObject ui = Make("StageSceneUI");
        StageSceneUI stageSceneUI = ui.AddComponent<StageSceneUI>();
        stageSceneUI.versionInfoPanel.AddComponent<VersionInfoPanel>();
        stageSceneUI.versionInfoPanel.SetActive(false);
        ui.SetActive(true);

        GameObject dummy = Make("DummyManager");
        dummy.AddComponent<DummyManager>();
        Add<FPSDisplay>("FPSDisplay", dummy.transform);
        Add<KVButton>("KVButton", dummy.transform);
        dummy.SetActive(true);
    }
}
