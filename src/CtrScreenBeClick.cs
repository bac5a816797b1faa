/*
 * Turns screen taps, long presses and guide taps into battlefield actions for the unit or item
 * chosen in curAttackId. A tap on a tower selects it. Otherwise the tap point is mapped into the
 * scene, and after play-state, spacing and inventory checks, CreateMilitary spawns the chosen id
 * there and the game window starts its countdown. Long presses take the same path as taps, and
 * guide taps spawn with no checks. A change to MouseState.None clears the tower selection.
 */
using UnityEngine;
using Core.MVC;

public class CtrScreenBeClick : Controller
{
    public CtrScreenBeClick()
    {
    }
    /// <summary>
    /// param[0] is a boxed screen position, as taken by ScreenPointToRay.
    /// </summary>
    private void ClickMouseHandle(params object[] param)
    {
        Vector3 pos = (Vector3)param[0];
        int newId = ModelBattlefield.Instance.curAttackId;
        // While a pop-up window is shown, taps are ignored.
        if (UIManager.GetInstance().IsPopUpShown) {
            return;
        }
        Ray ray = Camera.main.ScreenPointToRay(pos);
        RaycastHit hit;
        // A tower is selected only when the chosen id is neither a prop nor a missile. The ray is
        // limited to 100 units and mask 16384 (layer 14), and the block view is read from the
        // parent of the hit collider's transform.
        if (!ConstantFun.IsProp(newId) && !ConstantFun.IsMissile(newId) && 
            Physics.Raycast(ray, out hit, 100f, 16384))
        {
            ViewBlock blockView = hit.transform.parent.gameObject.
                GetComponent<ViewBlock>();
            IndicatorManager.SelectTower(blockView);
            return;
        }
        // The guide and play-state checks come after the tower test, so towers can still be
        // selected while spawning is blocked; they apply only when a ManagerBattlefield instance
        // exists.
        Vector3 detPos = pos.ToScenePos();
        if (ManagerBattlefield.Instance)
        {
            if (ManagerBattlefield.Instance.isGuide || ManagerGameState.Instance.CurState != GameState.GS_Game_Play)
            {
                return;
            }
        }
        if (ConstantFun.IsMilitary(newId))
        {
            // A military unit is refused when any non-empty grid lies within 2 of the scene point.
            if (ModelBattlefield.Instance.modelGrid.IsNonemptyGridAround(detPos, 2)) {
                return;
            }
        }
        else if (ConstantFun.IsMissile(newId))
        {
            // Whether or not the shop opens with the missile's id, control carries on to
            // CreateMilitary below.
            if (!ModelBattlefield.Instance.modelInventory.CanUseInventory(newId)) {
                ShowWindowData param2 = new ShowWindowData{
                    parameters = newId
                };
                UIManager.GetInstance().ShowWindow(WindowID.WindowID_Shop, param2);
            }
        }
        else if (ConstantFun.IsProp(newId))
        {
            if (!ModelBattlefield.Instance.modelInventory.CanUseInventory(newId))
            {
                int hasBuyCount = ModelBattlefield.Instance.modelInventory.GetUseCount(newId);
                EffectProp prop = CsvDoubleKeyManager.Instance.GetData<EffectProp>(newId, PlayerPrefs.GetInt(newId.ToString(), 1));
                // cPrice holds a ';'-separated price per purchase; empty or "0" means the item can't
                // be bought any more.
                if (prop.cPrice.Equals(string.Empty) || prop.cPrice.Equals("0")) {
                    UIManager.GetInstance().ShowMessageBox(prop.Des_Name + "使用数量为0，不可再购买！", "知道了", delegate(GameObject go) {
                                               UIManager.GetInstance().CloseMessageBox();
                    });
                    return;
                }
                // The purchase count picks the price and is clamped to the last entry: with
                // "10;20;40" and 5 purchases, index 2 gives 40. An entry that is not a number
                // makes int.Parse throw.
                string[] costs = prop.cPrice.Split(';');
                if (hasBuyCount >= costs.Length)
                {
                    hasBuyCount = costs.Length - 1;
                }
                int userGold = PlayerPrefs.GetInt(((int)PlayerPrefsKeys.MONEY_KEY).ToString(), 0);
                int cost = int.Parse(costs[hasBuyCount]);
                // This shows the CD message and stops when the key-50001 balance
                // covers the cost or the item is still on cooldown.
                if (userGold >= cost || ModelBattlefield.Instance.modelInventory.GetCDTime(newId) > 0) {
                    UIManager.GetInstance().ShowErrorMessage("CD时间未到！");
                    return;
                }
                // cost becomes the gold still missing, and the diamond price is that shortfall
                // times the ratio, rounded: a shortfall of 30 at ratio 0.05 gives 1.5 + 0.5 = 2.0,
                // truncated to 2. Any result below 1 is raised to 1.
                cost -= userGold;
                float diamondCost = cost * StuffExchange.Instance().getFloat(0, "ratio");
                diamondCost += 0.5f;
                if (diamondCost < 1)
                    diamondCost = 1;
                // On confirm, the shop opens if the diamond balance under key 50000 is below the
                // price. Otherwise the shortfall is added to gold and the diamonds are taken off.
                UIManager.GetInstance().ShowStaminaExchange(cost, (int)diamondCost, "icon_jinbi", delegate(GameObject obj) {
                    UIManager.GetInstance().HideWindow(WindowID.WindowID_StaminaExchange);
                    int diamondKey = 50000;
                    int userRmb = PlayerPrefs.GetInt(diamondKey.ToString(), 0);
                    if ((int)diamondCost > userRmb) {
                        ShowWindowData param3 = new ShowWindowData{
                            parameters = 50000
                        };
                        UIManager.GetInstance().ShowWindow(WindowID.WindowID_Shop, param3);
                        return;
                    }
                    int goldKey = (int)PlayerPrefsKeys.MONEY_KEY;
                    PlayerPrefs.SetInt(goldKey.ToString(), PlayerPrefs.GetInt(goldKey.ToString(), 0) + cost);
                    PlayerPrefs.SetInt(diamondKey.ToString(), userRmb - (int)diamondCost);
                });
            }
        }
        ModelBattlefield.Instance.modelMilitary.CreateMilitary(newId, detPos);
        
        UIGame uiGame = UIManager.GetInstance().GetGameWindow(WindowID.WindowID_Game) as UIGame;
        if(uiGame != null && ManagerGameState.Instance.CurState == GameState.GS_Game_Play)
            uiGame.ShowCountdown();
    }
    /// <summary>
    /// Guide taps skip the pop-up, state, spacing and inventory checks and spawn right away at the
    /// scene point.
    /// </summary>
    private void GuideMouseHandle(params object[] param)
    {
        Vector3 pos = (Vector3)param[0];
        Vector3 newPos = pos.ToScenePos();
        int id = ModelBattlefield.Instance.curAttackId;
        ModelBattlefield.Instance.modelMilitary.CreateMilitary(id, newPos);
    }
    /// <summary>
    /// Long presses are handled exactly as taps, with the same parameters.
    /// </summary>
    private void LongPresseHandle(params object[] param)
    {
        ClickMouseHandle(param);
    }
    private void MouseStateChange(params object[] param)
    {
        MouseState newState = (MouseState)param[0];
        if (newState == MouseState.None)
        {
            IndicatorManager.ClearSelectedTower();
        }
    }
    public override void RegistEventHandle()
    {
        AddEventHandler(EventTypes.ClickMouse, ClickMouseHandle);
        AddEventHandler(EventTypes.LongPress, LongPresseHandle);
        AddEventHandler(EventTypes.GuideMouse, GuideMouseHandle);
        AddEventHandler(EventTypes.MouseStateChange, MouseStateChange);
    }
}
