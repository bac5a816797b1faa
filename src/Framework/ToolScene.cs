using System.Collections;

/// <summary>
/// 切换场景：下一帧清掉旧场景（DontDestroyOnLoad 的除外），再发 ChangeSceneFinish(旧场景, 参数)。
/// </summary>
public static class ToolScene
{
    static SceneNames curScene = SceneNames.SceneLevel;

    public static void LoadNewSceneAnsy(SceneNames scene, string param)
    {
        Core.Managers.CoroutineManager.StartCoroutine(LoadScene(scene, param));
    }

    static IEnumerator LoadScene(SceneNames scene, string param)
    {
        yield return null;
        SceneNames preScene = curScene;
        UnityEngine.Engine.LoadScene();
        curScene = scene;
        NotifyManager.RaiseEvent(EventTypes.ChangeSceneFinish, preScene, param);
    }
}
