/*
 * Handles UI-side economy and pop-up events: buying stamina with diamonds, refreshing every open
 * window that shows gold, syncing the diamond count, and reporting spends or rewards to the device
 * API. It also chooses which gift window to show and runs the bomb-item pop-up. Balances live in
 * PlayerPrefs, and the stamina purchase raises DiamondChange after saving them, so the report sees
 * the new balance. The bomb pop-up counts unit deaths; once either path clears canShowBombItem,
 * neither shows it again while the flag stays cleared.
 */
using System.Linq;
using System;
using System.Collections.Generic;
using UnityEngine;
using Core.MVC;

public class CtrUILogic : Controller
{
    public CtrUILogic()
    {
    }

    public override void RegistEventHandle()
    {
        AddEventHandler(EventTypes.StaminaExchange, StaminaExchange);
        AddEventHandler(EventTypes.GoldUpdate, UpdateGoldHandle);
        AddEventHandler(EventTypes.DiamondChange, DiamondChangeHandle);

        AddEventHandler(EventTypes.ShowGift, ShowGiftHandle);
        AddEventHandler(EventTypes.ShowBombItem, ShowBombItemHandle);
        AddEventHandler(EventTypes.MilitaryDie, UnitDieHandle);
    }

    /// <summary>
    /// param[0] is the stamina amount. The diamond price is amount times buyCount, truncated toward
    /// zero, so 5 at 2.5 costs 12.
    /// </summary>
    private void StaminaExchange(params object[] param) {
        int exchangeNum = (int)param[0];
        float multiple = StaminaConfig.Instance().getFloat("buyCount");
        float cost = exchangeNum * multiple;

        int costInt = (int)cost;
        // On confirm, a short balance opens the shop. Otherwise the crystal item gains the amount,
        // diamonds drop by the price, the top bar shows the new balance, and DiamondChange reports
        // a spend with isAdd false.
        UIManager.GetInstance().ShowStaminaExchange(exchangeNum, costInt, "icon_tili", delegate(GameObject obj) {
            UIManager.GetInstance().HideWindow(WindowID.WindowID_StaminaExchange);
            int diamondKey = 50000;
            int userRmb = PlayerPrefs.GetInt(diamondKey.ToString(), 0);
            if(costInt > userRmb) {
                ShowWindowData param2 = new ShowWindowData{
                    parameters = 50000
                };
                UIManager.GetInstance().ShowWindow(WindowID.WindowID_Shop, param2);
                return;
            }
            int staminaKey = (int)InventoryID.IID_CostItem_Crystal;
            PlayerPrefs.SetInt(staminaKey.ToString(), PlayerPrefs.GetInt(staminaKey.ToString(), 0) + exchangeNum);
            PlayerPrefs.SetInt(diamondKey.ToString(), userRmb - costInt);

            UITopbar uiTopbar = UIManager.GetInstance().GetGameWindow(WindowID.WindowID_TopBar) as UITopbar;
            if(uiTopbar){
                uiTopbar.SetDiamondCount(userRmb - costInt);
            }
            NotifyManager.RaiseEvent(EventTypes.DiamondChange, costInt, false, staminaKey, exchangeNum);
        });
    }

    /// <summary>
    /// Reads gold from PlayerPrefs rather than from the event and updates only the windows the UI
    /// manager returns; a window that isn't found is skipped by its null check.
    /// </summary>
    private void UpdateGoldHandle(params object[] param)
    {
        int gold = PlayerPrefs.GetInt(((int)PlayerPrefsKeys.MONEY_KEY).ToString(), 0);

        UITopbar uiTopbar = UIManager.GetInstance().GetGameWindow(WindowID.WindowID_TopBar) as UITopbar;
        if(uiTopbar){
            uiTopbar.strGold = gold.ToString();
        }
        UIMoneyExchange uiMoneyExchange = UIManager.GetInstance().GetGameWindow(WindowID.WindowID_MoneyExchange) as UIMoneyExchange;
        if(uiMoneyExchange){
            uiMoneyExchange.money = gold.ToString();
        }
        UIMilitaryUpgrade uiMilitaryUpgrade = UIManager.GetInstance().GetGameWindow(WindowID.WindowID_MilitaryUpgrade) as UIMilitaryUpgrade;
        if(uiMilitaryUpgrade){
            uiMilitaryUpgrade.UpdateAllStuffCount();
        }
        UIGame uiGame = UIManager.GetInstance().GetGameWindow(WindowID.WindowID_Game) as UIGame;
        if(uiGame){
            uiGame.GameGold = gold.ToString();
        }
    }

    /// <summary>
    /// param[0] is the amount, and param[1] picks reward or spend; param[2] and param[3], the item
    /// id and count, are used only for a spend. The top bar is set from the stored balance, not
    /// from param[0].
    /// </summary>
    private void DiamondChangeHandle(params object[] param)
    {
        int newValue = (int)param[0];
        bool isAdd = (bool)param[1];
        int itemType = (int)param[2];
        int itemCount = (int)param[3];
        UITopbar uiTopbar = UIManager.GetInstance().GetGameWindow(WindowID.WindowID_TopBar) as UITopbar;
        if(uiTopbar){
            uiTopbar.SetDiamondCount(PlayerPrefs.GetInt(50000.ToString(),0));
        }
        if(isAdd) {
            CallDeviceAPI.GetInStance().RewardVirtual(newValue,"关卡奖励");
        } else {
            CallDeviceAPI.GetInStance().ExpendVirtual(ConstantFun.GetItemName(itemType), newValue, itemCount);
        }
    }

    private void ShowGiftHandle(params object[] param)
    {
        ShowGiftType gift_type = (ShowGiftType)param[0];
        // With integer bounds, Range returns 0 to 99, so rand > 40 holds for 59 of 100 values and
        // failRand > 50 for 49. Past level 10, a non-VIP player gets the VIP panel on that chance
        // before the failure and default cases are considered.
        float rand = UnityEngine.Random.Range(0,100);
        Debuger.Log("显示礼包随机数："+rand);

        if(LevelManager.Instance.curLevel>10 && PlayerPrefs.GetInt("VIP",0)==0 && rand>40){
            UIManager.GetInstance().ShowWindow(WindowID.WindowID_VipPanel,null);
        }else if(gift_type == ShowGiftType.SGT_Fail){
            float failRand = UnityEngine.Random.Range(0,100);
            if(failRand>50){
                ShowWindowData param2 = new ShowWindowData{
                    parameters = 3
                };
                UIManager.GetInstance().ShowWindow(WindowID.WindowID_UIGift,param2);
            }else{
                UIManager.GetInstance().ShowWindow(WindowID.WindowID_UIBomb,null);
            }
        }else{
            ShowWindowData param3 = new ShowWindowData{
                parameters = 2
            };
            UIManager.GetInstance().ShowWindow(WindowID.WindowID_UIGift,param3);
        }
    }

    private void ShowBombItemHandle(params object[] param)
    {
        // When bombGift.isOpen is 0 the bomb pop-up and death counting are turned off.
        if(ModelBattlefield.Instance.modelInventory.bombGift.isOpen == 0){
            return;
        }
        // Clearing canShowBombItem stops UnitDieHandle from showing the pop-up again, and the game is paused
        // while it is open.
        ManagerGameState.Instance.canShowBombItem = false;
        ManagerGameState.Instance.CurState = GameState.GS_Game_Pause;
        UIManager.GetInstance().ShowWindow(WindowID.WindowID_UIBomb,null);
    }

    private void UnitDieHandle(params object[] param)
    {
        if(ModelBattlefield.Instance.modelInventory.bombGift.isOpen == 0){
            return;
        }
        // Every death is counted while the feature is on, even after the pop-up has been shown.
        ModelBattlefield.Instance.modelInventory.deadCount++;
        if(!ManagerGameState.Instance.canShowBombItem){
            return;
        }
        //即使游戏已经结束，除开胜利后死亡数量还是不变，故加这个判断
        if(ManagerGameState.Instance.CurState == GameState.GS_Game_Over){
            Debuger.Log("游戏已经结束，取消道具礼包的弹窗。");
            return;
        }
        UIGame uiGame = UIManager.GetInstance().GetGameWindow(WindowID.WindowID_Game) as UIGame;
        if(uiGame==null){
            return;
        }
        List<AttackItem> itemConfigs = uiGame.AttackTable.GetAttackList();
        //加载已配置的炸弹或者道具礼包的总数量
        int totalCount = itemConfigs.Where(it=>it.GetId()!=0).Sum(it=>ModelBattlefield.Instance.modelInventory.GetUseCount(it.GetId())+ModelBattlefield.Instance.modelInventory.GetCount(it.GetId()));
        // Deaths are compared with the configured bomb and prop totals, used plus held: 8 deaths
        // against 10 gives 0.8, which is past 0.7, so the pop-up opens. With a total of 0, float
        // division makes the ratio infinite, and the pop-up opens on the first death.
        float deadRatio = ((float)ModelBattlefield.Instance.modelInventory.deadCount)/totalCount;
        if(deadRatio > 0.7f){
            ManagerGameState.Instance.canShowBombItem = false;
            ManagerGameState.Instance.CurState = GameState.GS_Game_Pause;
            UIManager.GetInstance().ShowWindow(WindowID.WindowID_UIBomb,null);
        }
    }
}
