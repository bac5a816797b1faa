/*
 * Loads a scene one frame after the request, adds the root object that the battle, activity or
 * editor scene needs, and raises ChangeSceneFinish with the previous scene and the caller's
 * parameter. curScene remembers the last requested scene for that event.
 */
using System.Collections;

/// <summary>
/// 切换场景：下一帧清掉旧场景（DontDestroyOnLoad 的除外），建起新场景的根物体（战斗、活动、房间编辑），再发 ChangeSceneFinish(旧场景, 参数)。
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
        // Waits one frame, so the calling code finishes its frame before LoadLevel is called.
        yield return null;
        SceneNames preScene = curScene;
        UnityEngine.Application.LoadLevel(scene.ToString());
        if (scene == SceneNames.SceneBattle)
        {
            new UnityEngine.GameObject("ManagerBattlefield").AddComponent<ManagerBattlefield>();
        }
        else if (scene == SceneNames.SceneActivity)
        {
            new UnityEngine.GameObject("ManagerActivity").AddComponent<ManagerActivity>();
        }
        else if (scene == SceneNames.SceneEditor)
        {
            new UnityEngine.GameObject("ManagerEditRoom").AddComponent<ManagerEditRoom>();
        }
        // SceneLevel gets no root object here; only curScene changes.
        curScene = scene;
        NotifyManager.RaiseEvent(EventTypes.ChangeSceneFinish, preScene, param);
    }
}
