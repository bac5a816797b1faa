/*
 * Holds one battle's sub-models and makes itself the static Instance as it is built. It listens
 * for ChangeAttackID until DestorySelf removes the handler. Instance is cleared only if it still
 * points here, so a newer battlefield is left in place.
 */
using Core.MVC;

/// <summary>
/// 一场战斗的数据根：进入关卡时新建，离开时 DestorySelf。
/// curAttackId 是当前选中的攻击 id（单位、炸弹或道具），由 ChangeAttackID 事件设置。
/// </summary>
public class ModelBattlefield
{
    public static ModelBattlefield Instance { get; private set; }

    public int curStageId;          // 关卡配置 id（TemplateCastleMap 的键）
    public int curAttackId;
    public ModelInventory modelInventory;
    public ModelVictory modelVictory;
    public ModelGold modelGold;
    public ModelWave waveModel;
    public ModelMilitary modelMilitary;
    public ModelGrid modelGrid;

    public ModelBattlefield(int stageId)
    {
        curStageId = stageId;
        modelInventory = new ModelInventory();
        modelVictory = new ModelVictory();
        modelGold = new ModelGold();
        waveModel = new ModelWave();
        modelMilitary = new ModelMilitary();
        modelGrid = new ModelGrid();
        Instance = this;
        NotifyManager.AddEventHandler(EventTypes.ChangeAttackID, ChangeAttackIDHandle);
    }

    void ChangeAttackIDHandle(params object[] param)
    {
        // param[0] must be a boxed int.
        curAttackId = (int)param[0];
    }

    public void DestorySelf()
    {
        NotifyManager.RemoveEventHandler(EventTypes.ChangeAttackID, ChangeAttackIDHandle);
        if (Instance == this)
        {
            Instance = null;
        }
    }
}
