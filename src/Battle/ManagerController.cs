/*
 * Keeps groups of controllers by container id. InitCTR builds the fixed list for group 0 or the
 * battle group, calls RegistEventHandle on each controller and stores the list. ReleaseCTR calls
 * Release on each controller and forgets the group, and Init does this for every group.
 */
using System.Collections.Generic;
using Core.MVC;

/// <summary>
/// 控制器分组：0 组是全局的（启动时注册），1 组是战斗场景的（进战斗注册，离开时释放）。
/// </summary>
public class ManagerController : ToolSingleton<ManagerController>
{
    Dictionary<int, List<Controller>> containers = new Dictionary<int, List<Controller>>();

    public void Init()
    {
        foreach (int container in new List<int>(containers.Keys))
        {
            ReleaseCTR(container);
        }
    }

    public void InitCTR(int container)
    {
        // Releasing first means a second InitCTR doesn't register the same handlers twice.
        ReleaseCTR(container);
        List<Controller> list = new List<Controller>();
        if (container == 0)
        {
            list.Add(new CtrUILogic());
            list.Add(new CtrScreenChange());
            list.Add(new CtrTalk());
        }
        else if (container == BattlefieldContainer.FromTownContainer)
        {
            list.Add(new CtrScreenBeClick());
            list.Add(new CtrMissileExplode());
            list.Add(new CtrUnitAttack());
            list.Add(new CtrUnitBeAttacked());
            list.Add(new CtrUnitPunchAttack());
            list.Add(new CtrSpoilsChange());
        }
        foreach (Controller ctr in list)
        {
            ctr.RegistEventHandle();
        }
        // Any other id stores an empty list.
        containers[container] = list;
    }

    public void ReleaseCTR(int container)
    {
        List<Controller> list;
        if (!containers.TryGetValue(container, out list))
        {
            return;
        }
        foreach (Controller ctr in list)
        {
            ctr.Release();
        }
        containers.Remove(container);
    }
}

public enum ControllerType
{
    Battlefield = 1,
}

public static class BattlefieldContainer
{
    public const int FromTownContainer = 1;
}
