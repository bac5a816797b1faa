/*
 * Handles SpoilsChange by playing the coin sound for any non-zero amount and passing the amount,
 * even zero, to modelGold.RobGold.
 */
using UnityEngine;
using Core.MVC;

public class CtrSpoilsChange : Controller
{
    public CtrSpoilsChange()
    {
    }

    private void SpoilsChangeHandler(params object[] param)
    {
        int value = (int)param[0];
        if(value != 0)
            ManagerSound.Instance.PlaySound("Sound/battle/steal_coins_01");
        ModelBattlefield.Instance.modelGold.RobGold(value);
    }

	public override void RegistEventHandle ()
	{
        AddEventHandler(EventTypes.SpoilsChange, this.SpoilsChangeHandler);
	}
}
