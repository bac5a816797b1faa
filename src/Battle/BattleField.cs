/*
 * Turns mouse input into battle events every frame, and during play drives a simple combat loop
 * over the shared battle model. Start builds one view, one template entry and one strike timer per
 * block, plus a view for the boss. Each playing frame then does four things in order: it adds
 * views for newly created units, moves or attacks with each living unit, lets blocks and the boss
 * strike back, and removes the dead before checking for an end. Damage is not applied here; it is
 * raised as events for other handlers, which change hp on the models this class reads on the next
 * frame.
 */
using System.Collections.Generic;
using UnityEngine;
using Core.MVC;

/// <summary>
/// 战场（ManagerBattlefield / ManagerActivity 在 Start 里加上）：Start 时按 ModelBattlefield 建出建筑
/// （关卡房间组的 RoomDatas → TemplateEditRoom）和守城首领；每帧把屏幕点击转成 ClickMouse（教学中 GuideMouse）、LongPress、
/// MouseStateChange；战斗中（GS_Game_Play）兵走向最近的目标并攻击，建筑和首领按种类还击，
/// 死去的单位和建筑被移除，分出胜负后调用 GameOver。
/// 场景坐标 1 = 100 像素、屏幕中心为原点；兵在第 10 层，首领第 11 层，建筑的碰撞体在第 14 层。
/// </summary>
public class BattleField : MonoBehaviour
{
    /// <summary>
    /// These template ids are compared with block.id and unit.id to choose special attack
    /// behaviour.
    /// </summary>
    const int Tower = 60002;            // 箭塔：远程范围伤害
    const int PunchUnit = 10010008;     // 巨人：拳击身前的格子
    const float WalkSpeed = 1f;
    /// <summary>
    /// A unit stops walking and attacks once it is within 0.5 of the nearest point of a block's
    /// rectangle, or of the boss's position.
    /// </summary>
    const float AttackRange = 0.5f;
    const float BossRange = 1.2f;
    const float DefenceInterval = 1.5f;
    const float LongPressTime = 0.5f;
    /// <summary>
    /// In scene units, so the boss stands 400 pixels right of the screen centre.
    /// </summary>
    static readonly Vector3 BossPos = new Vector3(4f, 0f, 0f);

    ModelBattlefield field;
    /// <summary>
    /// A block is added to these three dictionaries together in Start, but only its blockViews
    /// entry is removed when it dies. blockViews.Keys is therefore the set of standing blocks,
    /// while rooms and strikeTimes keep every block.
    /// </summary>
    Dictionary<ModelBlock, GameObject> blockViews = new Dictionary<ModelBlock, GameObject>();
    Dictionary<ModelBlock, TemplateEditRoom> rooms = new Dictionary<ModelBlock, TemplateEditRoom>();
    Dictionary<ModelBlock, float> strikeTimes = new Dictionary<ModelBlock, float>();
    Dictionary<ModelUnit, GameObject> unitViews = new Dictionary<ModelUnit, GameObject>();
    /// <summary>
    /// Measured with unscaled time, so a long press still counts while the time scale is changed.
    /// </summary>
    float pressTime;
    bool longPressed;
    /// <summary>
    /// Set by End; from then on Update only handles mouse input.
    /// </summary>
    bool over;

    void Start()
    {
        field = ModelBattlefield.Instance;
        NotifyManager.AddEventHandler(EventTypes.StartGame, StartGameHandle);
        TemplateCastleMap stage = CsvManager.Instance.GetData<TemplateCastleMap>(field.curStageId);
        foreach (RoomDatas room in CsvDoubleKeyManager.Instance.GetDataByType<RoomDatas>(stage.RoomGroupId).Values)
        {
            TemplateEditRoom data = CsvManager.Instance.GetData<TemplateEditRoom>(room.EditRoomId);
            ModelBlock block = new ModelBlock(room.EditRoomId, data.hp, data.gold);
            Vector3 pos = new Vector3(room.PosX, room.PosY, 0);
            // The grid takes the block's bottom-left corner, but the view sits at its centre: a
            // room at (2, 3) with width 2 and height 1 gets a view at (3, 3.5).
            field.modelGrid.AddBlock(block, pos, data.width, data.height);
            GameObject view = NewView("Block" + room.EditRoomId, pos + new Vector3(data.width / 2f, data.height / 2f, 0), data.iconName);
            view.AddComponent<ViewBlock>().MyModel = block;
            GameObject box = new GameObject("Collider");
            // The collider is centred on the view and sized to the block's footprint.
            box.layer = 14;
            box.transform.parent = view.transform;
            box.transform.localPosition = Vector3.zero;
            box.AddComponent<BoxCollider>().size = new Vector3(data.width, data.height, 1);
            blockViews.Add(block, view);
            rooms.Add(block, data);
            // A strike time of 0 lets a block fire at its first chance.
            strikeTimes.Add(block, 0);
        }
        int bossId = field.waveModel.GetBossId();
        TemplateMilitary boss = CsvDoubleKeyManager.Instance.GetData<TemplateMilitary>(bossId, 1);
        // The boss id is stored as a string; NewUnitView parses it back to look up the icon in row
        // 1.
        field.modelMilitary.boss = new ModelUnit(bossId.ToString(), boss.Durable, boss.attack, BossPos);
        unitViews.Add(field.modelMilitary.boss, NewUnitView(field.modelMilitary.boss, 11));
    }

    void OnDestroy()
    {
        NotifyManager.RemoveEventHandler(EventTypes.StartGame, StartGameHandle);
    }

    /// <summary>
    /// 开战：本场的炸弹礼包还可以弹出（canShowBombItem）。
    /// </summary>
    void StartGameHandle(params object[] param)
    {
        ManagerGameState.Instance.canShowBombItem = true;
    }

    /// <summary>
    /// 建筑和单位的视图：显示它数据里的图标
    /// </summary>
    GameObject NewView(string name, Vector3 pos, string icon)
    {
        GameObject view = new GameObject(name);
        view.AddComponent<UISprite>().spriteName = icon;
        view.transform.parent = transform;
        view.transform.position = pos;
        return view;
    }

    GameObject NewUnitView(ModelUnit unit, int layer)
    {
        // unit.id must parse as an int to find its template row.
        GameObject view = NewView("Unit" + unit.id, unit.pos, CsvDoubleKeyManager.Instance.GetData<TemplateMilitary>(int.Parse(unit.id), 1).Icon);
        view.layer = layer;
        view.AddComponent<View>().MyModel = unit;
        view.AddComponent<SphereCollider>().radius = 0.3f;
        return view;
    }

    void Update()
    {
        Vector3 mouse = Input.mousePosition;
        // A press and a long press can't start in the same frame. A long press is raised once,
        // after 0.5 s of holding, and it stops the release from counting as a click.
        if (Input.GetMouseButtonDown(0))
        {
            pressTime = Time.unscaledTime;
            longPressed = false;
            NotifyManager.RaiseEvent(EventTypes.MouseStateChange, MouseState.Down);
        }
        else if (Input.GetMouseButton(0) && !longPressed && Time.unscaledTime - pressTime >= LongPressTime)
        {
            longPressed = true;
            NotifyManager.RaiseEvent(EventTypes.LongPress, mouse);
        }
        if (Input.GetMouseButtonUp(0))
        {
            if (!longPressed)
            {
                // In activity battles ManagerBattlefield.Instance is null, so a click there is
                // always ClickMouse.
                NotifyManager.RaiseEvent(ManagerBattlefield.Instance && ManagerBattlefield.Instance.isGuide ? EventTypes.GuideMouse : EventTypes.ClickMouse, mouse);
            }
            NotifyManager.RaiseEvent(EventTypes.MouseStateChange, MouseState.None);
        }
        // Mouse events above are raised in every state; only the combat below needs the play
        // state.
        if (over || ManagerGameState.Instance.CurState != GameState.GS_Game_Play)
        {
            return;
        }
        ModelMilitary military = field.modelMilitary;
        foreach (ModelUnit unit in military.units)
        {
            if (!unitViews.ContainsKey(unit))
            {
                // Units created since the last frame get a view on layer 10.
                unitViews.Add(unit, NewUnitView(unit, 10));
            }
        }
        // The loop runs over a copy, so the list can change during it. Dead units are skipped here
        // and removed later in RemoveDead.
        foreach (ModelUnit unit in military.units.ToArray())
        {
            if (unit.hp > 0)
            {
                UnitAct(unit);
            }
        }
        DefenceAct();
        RemoveDead();
        CheckEnd();
    }

    /// <summary>
    /// 被击退时先后退；否则走向最近的建筑或首领，走到跟前按攻击间隔出手。
    /// </summary>
    void UnitAct(ModelUnit unit)
    {
        if (unit.repelSpeed > 0)
        {
            // Knockback only moves toward -x, and its speed falls by 4 per second. A push of 2
            // lasts 0.5 s and moves the unit 0.5 in total.
            unit.pos.x -= unit.repelSpeed * Time.deltaTime;
            unit.repelSpeed = Mathf.Max(0, unit.repelSpeed - 4f * Time.deltaTime);
        }
        else
        {
            ModelBlock block = null;
            // The living boss is the first candidate. A block replaces it only if the block's
            // nearest point is strictly closer. With no boss the starting distance is MaxValue.
            ModelUnit boss = field.modelMilitary.boss.hp > 0 ? field.modelMilitary.boss : null;
            Vector3 target = boss != null ? boss.pos : unit.pos;
            float distance = boss != null ? Vector3.Distance(unit.pos, target) : float.MaxValue;
            foreach (ModelBlock item in blockViews.Keys)
            {
                Vector3 point = ClosestPoint(item, unit.pos);
                if (item.hp > 0 && Vector3.Distance(unit.pos, point) < distance)
                {
                    block = item;
                    target = point;
                    distance = Vector3.Distance(unit.pos, point);
                }
            }
            // With no target left the unit idles and its view is not moved.
            if (block == null && boss == null)
            {
                return;
            }
            if (distance > AttackRange)
            {
                if (Time.time >= unit.stopMoveEndTime)
                {
                    // The step is capped at the remaining distance, so the unit never overshoots.
                    // stopMoveEndTime stops walking but not attacking.
                    unit.pos += (target - unit.pos).normalized * Mathf.Min(WalkSpeed * Time.deltaTime, distance);
                }
            }
            else if (Time.time >= unit.nextAttackTime)
            {
                unit.nextAttackTime = Time.time + unit.AttackInterval();
                if (block == null)
                {
                    NotifyManager.RaiseEvent(EventTypes.UnitAttackUnit, boss, unit.attack);
                }
                else if (unit.id == PunchUnit.ToString())
                {
                    // 拳落在建筑边上往里一点的格子
                    Vector3 center = blockViews[block].transform.position;
                    // The punch point moves 0.1 from the edge toward the block's centre: edge
                    // point (2, 3.5) and centre (3, 3.5) give (2.1, 3.5).
                    NotifyManager.RaiseEvent(EventTypes.UnitPunchAttack, target + (center - target).normalized * 0.1f, unit.attack);
                }
                else
                {
                    NotifyManager.RaiseEvent(EventTypes.UnitAttack, block, unit.attack);
                }
            }
        }
        unitViews[unit].transform.position = unit.pos;
    }

    Vector3 ClosestPoint(ModelBlock block, Vector3 pos)
    {
        // Clamps pos into the block's rectangle. With centre (3, 3.5), half width 1 and half
        // height 0.5, a unit at (0, 5) gives (2, 4).
        Vector3 center = blockViews[block].transform.position;
        float halfW = rooms[block].width / 2f;
        float halfH = rooms[block].height / 2f;
        return new Vector3(Mathf.Clamp(pos.x, center.x - halfW, center.x + halfW), Mathf.Clamp(pos.y, center.y - halfH, center.y + halfH), 0);
    }

    /// <summary>
    /// With a block given, pos is ignored and distance is measured to the block's rectangle. range
    /// shrinks to each hit, and the test is &lt;=, so on a tie the later unit in the list wins.
    /// </summary>
    ModelUnit NearestUnit(Vector3 pos, float range, ModelBlock block)
    {
        ModelUnit nearest = null;
        foreach (ModelUnit unit in field.modelMilitary.units)
        {
            float distance = Vector3.Distance(unit.pos, block != null ? ClosestPoint(block, unit.pos) : pos);
            if (unit.hp > 0 && distance <= range)
            {
                nearest = unit;
                range = distance;
            }
        }
        return nearest;
    }

    /// <summary>
    /// 还击：箭塔射出范围伤害的子弹，其他有攻击力的建筑（兵营）打一下并减攻速，首领击退并定身。
    /// 冰冻中的建筑和首领不还击。
    /// </summary>
    void DefenceAct()
    {
        foreach (ModelBlock block in blockViews.Keys)
        {
            TemplateEditRoom room = rooms[block];
            // Dead, non-attacking, frozen and cooling-down blocks skip this round.
            if (block.hp <= 0 || room.attack == 0 || Time.time < block.frozenEndTime || Time.time < strikeTimes[block])
            {
                continue;
            }
            ModelUnit unit = NearestUnit(Vector3.zero, room.range, block);
            if (unit == null)
            {
                continue;
            }
            // The cooldown starts only when a target was found.
            strikeTimes[block] = Time.time + DefenceInterval;
            if (block.id == Tower)
            {
                ModelBullet bullet = new ModelBullet();
                bullet.radius = 0.5f;
                bullet.damage = room.attack;
                // The tower hits the area of radius 0.5 around the chosen unit.
                NotifyManager.RaiseEvent(EventTypes.UnitByRangeDamage, unit.pos, bullet);
            }
            else
            {
                NotifyManager.RaiseEvent(EventTypes.UnitBeAttacked, unit, room.attack);
                NotifyManager.RaiseEvent(EventTypes.UnitSubAttackSpeed, unit, 50, 2f);
            }
        }
        ModelUnit boss = field.modelMilitary.boss;
        // The boss has its own attack timer, and it also waits out its own stopMoveEndTime.
        if (boss.hp > 0 && Time.time >= boss.nextAttackTime && Time.time >= boss.stopMoveEndTime)
        {
            ModelUnit unit = NearestUnit(boss.pos, BossRange, null);
            if (unit != null)
            {
                boss.nextAttackTime = Time.time + DefenceInterval;
                NotifyManager.RaiseEvent(EventTypes.UnitBeRepel, unit, 2f, boss.attack);
                NotifyManager.RaiseEvent(EventTypes.UnitStopMove, unit, 0.5f);
            }
        }
    }

    void RemoveDead()
    {
        // Keys are copied because entries are removed inside the loop.
        foreach (ModelUnit unit in new List<ModelUnit>(unitViews.Keys))
        {
            if (unit.hp > 0)
            {
                continue;
            }
            RemoveView(unitViews[unit]);
            unitViews.Remove(unit);
            // MilitaryDie is raised only for a unit that was still in the units list.
            if (field.modelMilitary.units.Remove(unit))
            {
                NotifyManager.RaiseEvent(EventTypes.MilitaryDie, unit.id);
            }
        }
        foreach (ModelBlock block in new List<ModelBlock>(blockViews.Keys))
        {
            if (block.hp <= 0)
            {
                RemoveView(blockViews[block]);
                // The win check in CheckEnd counts the blocks left in blockViews.
                blockViews.Remove(block);
            }
        }
    }

    static void RemoveView(GameObject view)
    {
        // Destroy takes effect later in the frame, so the view is also hidden at once.
        view.SetActive(false);
        Destroy(view);
    }

    /// <summary>
    /// 首领或全部建筑倒下为胜；倒计时走完，或场上没兵、也没兵可放、也没炸弹可用为负。
    /// 没兵可放时若炸弹礼包还没弹过（canShowBombItem），先发 ShowBombItem（弹出礼包并暂停，清掉 canShowBombItem），之后仍然如此才算负。
    /// </summary>
    void CheckEnd()
    {
        if (ManagerGameState.Instance.CurState != GameState.GS_Game_Play)
        {
            return;
        }
        ModelMilitary military = field.modelMilitary;
        if (military.boss.hp <= 0 || blockViews.Count == 0)
        {
            End(true);
            return;
        }
        // If the game window is not shown, the timeout check is skipped.
        UIGame uiGame = UIManager.GetInstance().GetGameWindow(WindowID.WindowID_Game) as UIGame;
        if (uiGame != null && GameUtility.FindDeepChild<Countdown>(uiGame.gameObject, "Top/Countdown").IsTimeOut)
        {
            End(false);
            return;
        }
        // Units still on the field, or fewer creations than useInventoryNum, keep the battle
        // going.
        if (military.units.Count > 0 || military.createCount < field.modelInventory.useInventoryNum)
        {
            return;
        }
        foreach (int id in field.modelInventory._missileCount.Keys)
        {
            if (field.modelInventory.CanUseInventory(id))
            {
                return;
            }
        }
        if (ManagerGameState.Instance.canShowBombItem)
        {
            NotifyManager.RaiseEvent(EventTypes.ShowBombItem);
            ManagerGameState.Instance.canShowBombItem = false;
            return;
        }
        End(false);
    }

    void End(bool win)
    {
        // Set before GameOver, so later frames skip combat even if the state stays in play.
        over = true;
        if (ManagerBattlefield.Instance)
        {
            ManagerBattlefield.Instance.GameOver(win);
        }
        else if (ManagerActivity.Instance)
        {
            ManagerActivity.Instance.GameOver(win);
        }
    }
}
