// Stand-in for the phone SDK bridge (analytics and payment) that the game calls through CallDeviceAPI
// (not the SDK's code; written from the game's calls). Every call is logged; a payment always answers "not paid".
using UnityEngine;

public class CallDeviceAPI
{
    static CallDeviceAPI instance;

    public static CallDeviceAPI GetInStance()
    {
        if (instance == null) instance = new CallDeviceAPI();
        return instance;
    }

    static void Log(string call) { Debug.Log("[SDK] " + call); }

    public void Initialization() { Log("Initialization()"); }
    public void PayStat(int id, int cash) { Log("PayStat(" + id + ", " + cash + ")"); }
    public void LevelBegin(string level) { Log("LevelBegin(" + level + ")"); }
    public void LevelFail(string level, string reason) { Log("LevelFail(" + level + ", " + reason + ")"); }
    public void LevelWin(string level) { Log("LevelWin(" + level + ")"); }
    public void RewardVirtual(int amount, string reason) { Log("RewardVirtual(" + amount + ", " + reason + ")"); }
    public void ExpendVirtual(string item, int amount, int count) { Log("ExpendVirtual(" + item + ", " + amount + ", " + count + ")"); }
    public void UIPause() { Log("UIPause()"); }

    // Answers at once through the game's "Msg" receiver: "1|price" (1 = not paid).
    public void PayMoney(string code, string price, int amount)
    {
        Log("PayMoney(" + code + ", " + price + ", " + amount + ")");
        GameObject msg = GameObject.Find("Msg");
        if (msg != null) msg.SendMessage("PayResult", "1|" + price);
    }
}
