/*
 * Builds and drives a row of clickable slots. InitOnAwake creates four attack slots, one missile
 * item per TemplateMissile row and one effect-prop item per EffectProp key, and each Init call
 * resets the selection, reloads missile counts and subscribes to inventory events. During
 * selection, AddItem, DeleteItem and BtnClick fill and repack the attack slots through selectDict,
 * which maps an id to the slot showing it, and removeItemFun reports each removal outward.
 * GameStart then rebuilds selectDict from the filled slots plus every missile and prop item, so
 * later clicks, count updates and event handlers all find items by id in that one dictionary.
 * Slots and missiles are laid out 100 units apart along x.
 */
using UnityEngine;
using System.Collections.Generic;
using Core.MVC;

public class AttackItemTable : UIView 
{
    public GameObject fabAttackItem;
    public GameObject fabMissileItem;
    public UIGrid effectPropGrid;
    private List<AttackItem> attackList;    // 当前能用的武器攻击列表(会变化)
    private List<MissileItem> missileList;  // 当前点击消耗品武器列表
    private List<EffectPropItem> effectPropGoList;
    /// <summary>
    /// Maps an item id to the slot showing it. During selection it holds only the chosen attack
    /// slots; after GameStart it also holds missiles and props. Filled slots are kept packed from
    /// index 0, so its Count is also the index of the next free slot.
    /// </summary>
    private Dictionary<int, AttackItem> selectDict;
    /// <summary>
    /// Called with an id whenever an item leaves the selection. It stays null until
    /// SetRemoveItemFun runs, and until then RemoveItem does nothing.
    /// </summary>
    private System.Action<int> removeItemFun;

    public void InitOnAwake()
    {
        attackList = new List<AttackItem>();
        // Fixed slot count. With VIP, UpdateItemList shows all four slots; without it, only three,
        // and AddItem fills slots only up to index 2.
        int attackCount = 4;
        for (int i = 0; i < attackCount; ++i)
        {
            GameObject obj = NGUITools.AddChild(gameObject, fabAttackItem);
            obj.name = "Item" + (i+1);
            AttackItem item = obj.GetComponent<AttackItem>();
            // Clearing sets the slot's id to 0 and blanks its icon, so an unused slot never
            // matches a real id.
            item.Clear();
            attackList.Add(item);
        }

        selectDict = new Dictionary<int, AttackItem>();
        missileList = new List<MissileItem>();
        effectPropGoList = new List<EffectPropItem>();
        Dictionary<string, TemplateMissile> missileDict = CsvManager.Instance.GetCsv<TemplateMissile>();
        int index = 0;
        foreach (var item in missileDict)
        {
            GameObject obj = NGUITools.AddChild(gameObject, fabMissileItem);
            obj.name = "missile" + (index +1);
            var missileItem = obj.GetComponent<MissileItem>();
            // The CSV row's nId is a string; int.Parse throws on a non-numeric value, which stops
            // the rest of this method.
            int id = int.Parse(item.Value.nId);
            // Stock starts at 0 here; Init(Model) later sets the real stock and the paid count.
            missileItem.Init(id, 0, item.Value.aIcon);
            missileItem.Show(true);
            // Clicks go through BtnClick, which acts differently in the selection state and in the
            // play state.
            missileItem.AddAction(_id => {
                BtnClick(_id);
            });
            missileList.Add(missileItem);

            index++;
        }

        index = 0;

        var effectPropDict = CsvDoubleKeyManager.Instance.GetCsv<EffectProp>();
        foreach (var item in effectPropDict)
        {
            GameObject obj = NGUITools.AddChild(effectPropGrid.gameObject, Resources.Load<GameObject>("UserInterface/Prefab/EffectPropItem"));
            obj.name = "effectProp" + (index + 1);
            var effectPropItem = obj.GetComponent<EffectPropItem>();
            // The icon comes from the entry indexed 1 in the inner collection of each outer key.
            effectPropItem.Init(item.Key, 0, item.Value[1].aIcon);
            effectPropItem.Show(true);
            effectPropItem.AddAction(_id =>
            {
                PropClick(_id);
            });
            effectPropGoList.Add(effectPropItem);

            index++;
        }

        // The grid is laid out once, while all its children exist, and then hidden; GameStart
        // shows it again only if the model allows it.
        effectPropGrid.Reposition();
        effectPropGrid.gameObject.SetActive(false);
    }

    public override void Init(Model model)
    {
        // The casts below assume that, after base.Init, _myModel is a ModelInventory.
        base.Init(model);

        // Each Init starts a new, empty selection; the slots themselves keep their contents until
        // UpdateItemList clears them.
        selectDict.Clear();

        effectPropGrid.gameObject.SetActive(false);
        
        foreach (var missile in missileList)
        {
            missile.SetCount((_myModel as ModelInventory).GetCount(missile.GetId()));
            // The paid count is read from PlayerPrefs, keyed by the item's id as text, with a
            // default of 0.
            missile.SetPayCount(PlayerPrefs.GetInt(missile.GetId().ToString(), 0));
        }
        // Both handlers look up the event's id in selectDict.
        BindModel(InventoryEvents.UseInventory, UseInventoryHandle);
        BindModel(InventoryEvents.UseMissile, UseMissileHandle);
        UpdateItemList();
    }

    public void UpdateItemList()
    {
        // Visible slot count is 3, or 4 with VIP, and any stock of inventory id 40000 hides every
        // slot. For example, with no VIP and no 40000 stock, slots 0 to 2 sit at x 0, 100 and 200,
        // and missiles start at x 300.
        int showItemCount = 3;
        if (PlayerPrefs.GetInt("VIP", 0) > 0)
        {
            showItemCount = attackList.Count;
        }

        int bombCount = ModelBattlefield.Instance.modelInventory.GetCount(40000);
        if (bombCount > 0)
        {
            showItemCount = 0;
        }

        for (int i = 0; i < showItemCount; ++i)
        {
            attackList[i].Clear();
            attackList[i].Show(true);
            attackList[i].transform.localPosition = new Vector3(100 * i, 0f, 0f);
        }

        for (int i = showItemCount; i < attackList.Count; ++i)
        {
            attackList[i].Show(false);
        }

        // Missiles follow right after the last visible slot.
        UpdateMissilePos(showItemCount);
    }

    public void SetRemoveItemFun(System.Action<int> value)
    {
        removeItemFun = value;
    }

    void RemoveItem(int id)
    {
        if (removeItemFun != null)
        {
            removeItemFun(id);
        }
    }
	
	/// <summary>
	/// Puts a chosen unit into the next free slot. The last slot is index 2 without VIP and 3 with
	/// VIP, so with four slots and no VIP it is 4-2=2. When every slot up to it is taken, the unit
	/// in that last slot is evicted and replaced.
	/// </summary>
	public void AddItem(AttackSelect item, int id)
    {
        if (selectDict.ContainsKey(id))
        {
            return;
        }

        int showbeginIndex = selectDict.Count;
        int totalCount = attackList.Count - 2;
        if (PlayerPrefs.GetInt("VIP", 0) > 0)
        {
            totalCount = attackList.Count - 1;
        }

        // Without VIP and with three slots filled, Count 3 > 2, so the id in slot 2 is dropped
        // from the map, reported through RemoveItem, and the new id takes slot 2.
        if (selectDict.Count > totalCount)
        {
            showbeginIndex = totalCount;
            selectDict.Remove(attackList[showbeginIndex].GetId());
            RemoveItem(attackList[showbeginIndex].GetId());
        }

        // The count comes from the inventory model, and the icon is copied from the AttackSelect
        // that was picked.
        attackList[showbeginIndex].Init(id, (_myModel as ModelInventory).GetCount(id), item.GetIcon(), false);
        attackList[showbeginIndex].Show(true);
        attackList[showbeginIndex].AddAction(_id => {
            BtnClick(_id);
        });
        selectDict.Add(id, attackList[showbeginIndex]);
        // Missiles are placed after the last possible slot, not after the filled ones; without VIP
        // that is index 3, or x 300.
        UpdateMissilePos(totalCount + 1);
    }

    public void DeleteItem(int id)
    {
        selectDict.Remove(id);
        RemoveItem(id);

        // Calls the one-argument overload, which repacks the slots.
        UpdateItemList(id);
    }

    void UpdateMissilePos(int start)
    {
        for (int i = 0; i < missileList.Count; ++i)
        {
            // Missile i goes to x = 100 * (i + start), so start is the number of slot positions to
            // skip.
            missileList[i].transform.localPosition = new Vector3(100 * (i+ start), 0f, 0f);
        }
    }

    /// <summary>
    /// Repacks the slots after a removal. The entries of selectDict are redrawn into slots 0 to
    /// Count-1 in the dictionary's enumeration order. Any slot still holding deleteId, and every
    /// slot past the packed range, is then cleared. The dictionary's values are not pointed at the
    /// new slots here; GameStart rebuilds the map from the slots' own ids.
    /// </summary>
    void UpdateItemList(int deleteId)
    {
        int showIndex = 0;
        foreach (var item in selectDict)
        {
            attackList[showIndex].Init(item.Key, (_myModel as ModelInventory).GetCount(item.Key), (_myModel as ModelInventory).GetIcon(item.Key), false);
            attackList[showIndex].AddAction(_id => {
                BtnClick(_id);
            });
            attackList[showIndex].transform.localPosition = new Vector3(100 * showIndex, 0f, 0f);
            showIndex++;
        }

        attackList.ApplyAllItem(item => {
            if (item.GetId() == deleteId)
            {
                item.Clear();
            }
        });

        for (showIndex = selectDict.Count; showIndex < attackList.Count; ++showIndex)
        {
            attackList[showIndex].Clear();
        }
    }

    void UseInventoryHandle(params object[] param)
    {
        // Parameter layout: [0] is the id and [1] is the new stock.
        int id = (int)param[0];
        int count = (int)param[1];

        selectDict[id].SetCount(count);
        
        if (ConstantFun.IsProp(id))
        {
            if (count == 0)
            {
                // The price list is a ';'-separated string, and the use count picks an entry, held
                // to the last one. For example, cPrice "10;20;50" with useCount 5 gives index 2
                // and gold 50. The prop level is read from PlayerPrefs under the id, with a
                // default of 1.
                int useCount = (_myModel as ModelInventory).GetUseCount(id);
                var effectProp = CsvDoubleKeyManager.Instance.GetData<EffectProp>(id, PlayerPrefs.GetInt(id.ToString(), 1));
                // An empty price or "0" means no gold cost or cooldown is set.
                if (effectProp.cPrice.Equals(string.Empty) || effectProp.cPrice.Equals("0"))
                {
                    return;
                }

                var cost = effectProp.cPrice.Split(';');
                if (useCount >= cost.Length)
                {
                    useCount = cost.Length - 1;
                }

                (selectDict[id] as EffectPropItem).SetGold(int.Parse(cost[useCount]));
                (selectDict[id] as EffectPropItem).SetCDTime(effectProp.nCdTime);
            }
        }
    }

    void UseMissileHandle(params object[] param)
    {
        int id = (int)param[0];
        int count = (int)param[1];
        // Parameter [2] picks the target: true sets the stock, false sets the paid count.
        bool isCount = (bool)param[2];
        if (isCount)
        {
            (selectDict[id] as MissileItem).SetCount(count);
        }
        else
        {
            (selectDict[id] as MissileItem).SetPayCount(count);
        }
    }

    /// <summary>
    /// 设置攻击数量
    /// </summary>
    /// <param name="id">攻击ID</param>
    /// <param name="num">数量</param>
    public void SetItemCount(int id, int num)
    {
        // Ids that are not in the selection are ignored.
        if (!selectDict.ContainsKey(id))
        {
            return;
        }

        // Missiles show a paid count; every other item shows its stock.
        if (ConstantFun.IsMissile(id))
        {
            (selectDict[id] as MissileItem).SetPayCount(num);
        }
        else
        {
            selectDict[id].SetCount(num);
        }
    }

    public void BtnClick(int id)
    {
        // In the selection state, a click removes the item and repacks the slots. In the play
        // state, it makes the id the active attack and highlights it, and for a missile the
        // inventory says can't be used, it opens the shop window with that id.
        if (ManagerGameState.Instance.CurState == GameState.GS_Select_AttackItem)
        {
            selectDict.Remove(id);
            RemoveItem(id);

            UpdateItemList(id);
        }
        else if (ManagerGameState.Instance.CurState == GameState.GS_Game_Play)
        {
            AttackIDChange(id);
            UpdateSelect(id);
            if (ConstantFun.IsMissile(id))
            {
                if (!ModelBattlefield.Instance.modelInventory.CanUseInventory(id))
                {
                    ShowWindowData data = new ShowWindowData();
                    data.parameters = id;
                    UIManager.GetInstance().ShowWindow(WindowID.WindowID_Shop, data);
                }
            }
        }
    }

    public void PropClick(int id)
    {
        // Prop items react only while the game is being played.
        if (ManagerGameState.Instance.CurState == GameState.GS_Game_Play)
        {
            AttackIDChange(id);
            UpdateSelect(id);
        }
    }

    void UpdateSelect(int id)
    {
        foreach (var item in selectDict)
        {
            // Highlights the entry whose key equals id and unhighlights all others; an id not in
            // the map leaves nothing highlighted.
            item.Value.Selected(item.Key == id);
        }
    }

    void AttackIDChange(int id)
    {
        NotifyManager.RaiseEvent(EventTypes.ChangeAttackID, id);
    }

    /// <summary>
    /// Must run after selection. Because slots are packed, the first selectDict.Count slots are the
    /// chosen ones; the map is rebuilt from each slot's own id, and their stock is summed into
    /// useInventoryNum. Missiles and props are then added, and Dictionary.Add throws if an id
    /// appears twice.
    /// </summary>
    public void GameStart()
    {
        int attackCount = selectDict.Count;
        selectDict.Clear();
        int useCount = 0;
        for (int i = 0; i < attackCount; ++i)
        {
            selectDict.Add(attackList[i].GetId(), attackList[i]);
            useCount += ModelBattlefield.Instance.modelInventory.GetCount(attackList[i].GetId());
        }
        ModelBattlefield.Instance.modelInventory.useInventoryNum = useCount;
        foreach (var item in missileList)
        {
            selectDict.Add(item.GetId(), item);
        }

        foreach (var item in effectPropGoList)
        {
            // Each prop is re-initialised with its current stock and keeps its sprite.
            item.Init(item.GetId(), ModelBattlefield.Instance.modelInventory.GetCount(item.GetId()), item.texIcon.spriteName);
            selectDict.Add(item.GetId(), item);
        }

        // Only the first entry in enumeration order becomes the active attack; the loop breaks
        // after one.
        foreach (var item in selectDict)
        {
            AttackIDChange(item.Key);
            UpdateSelect(item.Key);
            break;
        }

        effectPropGrid.gameObject.SetActive((_myModel as ModelInventory).IsShowPropList());
    }

    public bool IsSelectMilitary(int deathBuildingId)
    {
        // Building ids at or above BID_Defend_End need three chosen items, ids from
        // BID_Production_Begin and below BID_Defend_End need two, and any id needs at least one.
        // Each failed check shows a message box and returns false.
        if (deathBuildingId >= (int)BuildingId.BID_Defend_End)
        {
            if (selectDict.Count < 3)
            {
                UIManager.GetInstance().ShowMessageBox("小兵不足三个！", "取消",
                    (go) => { UIManager.GetInstance().CloseMessageBox(null); });
                return false;
            }
        }
        else
        {
            if (deathBuildingId >= (int)BuildingId.BID_Production_Begin)
            {
                if (selectDict.Count < 2)
                {
                    UIManager.GetInstance().ShowMessageBox("小兵不足两个！", "取消",
                        (go) => { UIManager.GetInstance().CloseMessageBox(null); });
                    return false;
                }
            }
        }

        if (selectDict.Count < 1)
        {
            UIManager.GetInstance().ShowMessageBox("请先选择将要出战的小兵！", "取消",
                        (go) => { UIManager.GetInstance().CloseMessageBox(null); });
            return false;
        }

        return true;
    }

    public List<AttackItem> GetAttackList()
    {
        // Returns the live list, not a copy.
        return attackList;
    }
}
