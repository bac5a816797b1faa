/*
 * Drives scene changes. Entering a level builds a new ModelBattlefield for the level id in
 * param[0], then raises ChangeSceneBegin for the battle scene. This same controller handles that
 * event by starting an asynchronous load and telling the UI. ChangeSceneFinish passes the previous
 * scene name and a string on to the UI.
 */
using UnityEngine;
using Core.MVC;

public class CtrScreenChange : Controller
{
    public CtrScreenChange()
    {
    }
    private void SceneChangeBeginHandle(params object[] param)
    {
        SceneNames sceneName = (SceneNames)System.Enum.Parse(typeof(SceneNames), param[0].ToString());
        ToolScene.LoadNewSceneAnsy(sceneName, (string)param[1]);
        UIManager.GetInstance().SceneChangeBegin();
    }
    private void ChangeSceneFinishHandle(params object[] param)
    {
        SceneNames preSceneName = (SceneNames)System.Enum.Parse(typeof(SceneNames), param[0].ToString());
        UIManager.GetInstance().SceneChangeFinish(preSceneName,(string)param[1]);
    }
    private void EnterLevelHandle(params object[] param)
    {
        new ModelBattlefield((int)param[0]);
        NotifyManager.RaiseEvent(EventTypes.ChangeSceneBegin, SceneNames.SceneBattle, "Battle");
    }
    public override void RegistEventHandle()
    {
        AddEventHandler(EventTypes.EnterLevel, EnterLevelHandle);
        AddEventHandler(EventTypes.ChangeSceneBegin, SceneChangeBeginHandle);
        AddEventHandler(EventTypes.ChangeSceneFinish, ChangeSceneFinishHandle);
    }
}
