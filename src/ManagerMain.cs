/*
 * Bootstraps the game as one persistent object. Awake keeps only the first instance and sets
 * global options. Start creates the core singletons and registers OrderManagerCall as Msg's order
 * handler. The static LoadConfigFinish, called once configuration is ready, builds the config
 * singletons and then starts the UI and controllers. OrderManagerCall turns a purchase id into
 * rewards stored in PlayerPrefs, opens the first-recharge window on the first order, and reports
 * the payment.
 */
using UnityEngine;
using System.Collections.Generic;

public class ManagerMain : MonoBehaviour
{

	/// <summary>
	/// Static, so it survives scene loads; once it is set, every later ManagerMain destroys its own
	/// object in Awake and the first one stays alive.
	/// </summary>
	private static bool mIntance = false;
    bool msIntance = false;

    void Awake()
    {
        if (mIntance)
        {
            Destroy(gameObject);
        }
        else
        {
            Debuger.EnableLog = false;
            Application.targetFrameRate = 45;

            // Hands this object to CoroutineManager, which ManagerResource and ManagerSound use to
            // run their coroutines, so this must happen before they load anything.
            Core.Managers.CoroutineManager.Init(this);
            mIntance = true;
            DontDestroyOnLoad(gameObject);
        }
    }

	// Use this for initialization
	void Start ()
    {
        // Reading each Instance only forces the singletons into existence; the locals are not used
        // afterwards.
        DataManager dm = DataManager.Instance;
        ManagerSound ms = ManagerSound.Instance;
        ManagerTimer mt = ManagerTimer.Instance;
        BuyManager mu = BuyManager.Instance;
        CallDeviceAPI.GetInStance().Initialization();
        Msg.Instance.OrderManager = OrderManagerCall;
    }

    void LoadConfig()
    {

    }

    public static void LoadConfigFinish()
    {
        // 读取配置
        StuffExchange.Instance();
        StaminaConfig.Instance();
        ActivityConfig.Instance();
        LotteryConfig.Instance();
        // Stores the current time under LotteryTime as a Windows file-time number written as a
        // string.
        PlayerPrefs.SetString("LotteryTime", System.DateTime.Now.ToFileTime().ToString());

        UIManager.GetInstance().LoadFinish();
        ManagerController.Instance.Init();
        ManagerController.Instance.InitCTR(0);
    }

    void OrderManagerCall(string id)
    {
        int nCash = 0;
        int nFirstID = 50000;
        // Running total stored under the key "50000"; PlayerPrefs returns 0 when the key is
        // absent.
        int nFirstReq = PlayerPrefs.GetInt(nFirstID.ToString());

        switch (id)
        {
            case "4":
                {
                    nCash = 2;
                    // Here nCash is not money: 2 selects the FirstRechargeConfig group whose rows
                    // are added to per-item counts keyed by item id.
                    Dictionary<int, FirstRechargeConfig> _itemStore = CsvDoubleKeyManager.Instance.GetDataByType<FirstRechargeConfig>(nCash);
                    foreach (var item in _itemStore)
                    {
                        int _iCnt = PlayerPrefs.GetInt(item.Value.nItemID);
                        PlayerPrefs.SetInt(item.Value.nItemID, _iCnt + item.Value.nReward);
                        // While a match is being played, a missile reward is also pushed to the
                        // open game window's attack table so the new count shows at once.
                        if (ConstantFun.IsMissile(int.Parse(item.Value.nItemID)) && ManagerGameState.Instance.CurState == GameState.GS_Game_Play)
                        {
                            UIGame _uiGame = (UIGame)UIManager.GetInstance().GetGameWindow(WindowID.WindowID_Game);
                            if (_uiGame != null)
                                _uiGame.AttackTable.SetItemCount(int.Parse(item.Value.nItemID), PlayerPrefs.GetInt(item.Value.nItemID));
                        }
                    }
                }
                break;
            case "15":
                {
                    nCash = 3;
                    Dictionary<int, FirstRechargeConfig> _itemStore = CsvDoubleKeyManager.Instance.GetDataByType<FirstRechargeConfig>(nCash);
                    foreach (var item in _itemStore)
                    {
                        int _iCnt = PlayerPrefs.GetInt(item.Value.nItemID);
                        PlayerPrefs.SetInt(item.Value.nItemID, _iCnt + item.Value.nReward);
                        if (ConstantFun.IsMissile(int.Parse(item.Value.nItemID)) && ManagerGameState.Instance.CurState == GameState.GS_Game_Play)
                        {
                            UIGame _uiGame = (UIGame)UIManager.GetInstance().GetGameWindow(WindowID.WindowID_Game);
                            if (_uiGame != null)
                                _uiGame.AttackTable.SetItemCount(int.Parse(item.Value.nItemID), PlayerPrefs.GetInt(item.Value.nItemID));
                        }
                    }
                }
                break;
            case "2":
                {
                    nCash = 150;
                    // Adds the amount to the running total; for example, a stored 100 with id "6"
                    // becomes 595.
                    PlayerPrefs.SetInt(nFirstID.ToString(), nFirstReq + nCash);
                }
                break;
            case "6":
                {
                    nCash = 495;
                    PlayerPrefs.SetInt(nFirstID.ToString(), nFirstReq + nCash);
                }
                break;
            case "10":
                {
                    nCash = 935;
                    PlayerPrefs.SetInt(nFirstID.ToString(), nFirstReq + nCash);
                }
                break;
            case "20":
                {
                    nCash = 2400;
                    PlayerPrefs.SetInt(nFirstID.ToString(), nFirstReq + nCash);
                }
                break;
            case "8":
                {
                    PlayerPrefs.SetInt("VIP", 1);
                }
                break;
        }

        // Runs for any id, including ones no case matches, where nCash stays 0; the flag makes the
        // window appear only for the first order ever received.
        if (PlayerPrefs.GetInt("FirstRecharge", 0) == 0)
        {
            PlayerPrefs.SetInt("FirstRecharge", 1);
            UIManager.GetInstance().ShowWindow(WindowID.WindowID_FirstRecharge, null);
        }

        // Convert.ToInt32 throws on an id that is not a number, so such an id fails here after any
        // rewards were already applied.
        CallDeviceAPI.GetInStance().PayStat(System.Convert.ToInt32(id), nCash);
    }
}
