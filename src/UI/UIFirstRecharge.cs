/*
 * Fills the first-recharge popup once, on awake. It adds one gift item per entry of the two-level
 * FirstRechargeConfig table, and each item shows its icon and reward count.
 */
using UnityEngine;

/// <summary>
/// 首充界面：列出首充配置里的奖励，只有一个关闭按钮。
/// </summary>
public class UIFirstRecharge : UIBaseWindow
{
    UIGrid grid;

    public override void InitWindowOnAwake()
    {
        windowID = WindowID.WindowID_FirstRecharge;
        base.InitWindowOnAwake();
        InitWindowData();

        closeButton = GameUtility.FindDeepChild(gameObject, "Close").gameObject;
        grid = GameUtility.FindDeepChild<UIGrid>(gameObject, "Grid");
        GameObject itemPrefab = Resources.Load<GameObject>("UserInterface/Prefab/giftitem");
        foreach (var gift in CsvDoubleKeyManager.Instance.GetCsv<FirstRechargeConfig>())
        {
            foreach (var item in gift.Value)
            {
                GameObject obj = NGUITools.AddChild(grid.gameObject, itemPrefab);
                // The label reads " *" followed by nReward, e.g. " *50" for a reward of 50.
                obj.GetComponent<GiftItem>().Init(item.Value.Icon, " *" + item.Value.nReward);
            }
        }
        // Laid out once, after all items have been added.
        grid.Reposition();
    }

    public override void InitWindowData()
    {
        base.InitWindowData();
        windowData.windowType = UIWindowType.PopUp;
        windowData.windowShowMode = UIWindowShowMode.DoNothing;
        windowData.windowColliderMode = UIWindowColliderMode.WithBg;
    }
}
