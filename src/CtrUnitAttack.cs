/*
 * Handles block and unit damage events and updates the game window. UnitAttack damages a
 * ModelBlock, UnitAttackUnit damages a ModelUnit and redraws the HP bar, and MilitaryDie updates
 * the life count in the game target. The attack handlers return without effect when param[0] is
 * not the expected model type.
 */
using UnityEngine;
using Core.MVC;

public class CtrUnitAttack : Controller
{
    public CtrUnitAttack()
    {
    }
    private void UnitAttackHandle(params object[] param)
    {
        ModelBlock blockModel = param[0] as ModelBlock;
        if (blockModel == null)
        {
            return;
        }
        int damage = (int)param[1];
        blockModel.GetAttack(damage);
    }

    public override void RegistEventHandle()
    {
        AddEventHandler(EventTypes.UnitAttack, UnitAttackHandle);
        // MilitaryDie is also registered by CtrUILogic, which counts deaths for the bomb pop-up.
        AddEventHandler(EventTypes.MilitaryDie, UnitDieHandle);
        AddEventHandler(EventTypes.UnitAttackUnit, UnitAttackUnit);
        AddEventHandler(EventTypes.AttackBoss, AttackBossHandle);
    }

    private void UnitDieHandle(params object[] param)
    {
        UIGame uiGame=UIManager.GetInstance().GetGameWindow(WindowID.WindowID_Game)as UIGame;
        if(uiGame==null){
            return;
        }
        // param[0] must be a string, and it is handed as is to UpdateUnitLifeCount.
        uiGame.GameTarget.UpdateUnitLifeCount((string)param[0]);
    }

    private void UnitAttackUnit(params object[] param)
    {
        ModelUnit unitModel = param[0] as ModelUnit;
        if (unitModel == null)
        {
            return;
        }
        int damage = (int)param[1];
        unitModel.GetAttack(damage);
        UIGame uiGame = UIManager.GetInstance().GetGameWindow(WindowID.WindowID_Game) as UIGame;
        uiGame.UpdateHPBar(unitModel.hp, unitModel.maxHp);
    }

    private void AttackBossHandle(params object[] param)
    {
    }
}
