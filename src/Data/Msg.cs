/*
 * Creates, on first use, a GameObject named Msg that carries this component and survives scene
 * loads. PayResult splits the payment string and passes its parts to the two callbacks.
 */
using System;
using UnityEngine;

/// <summary>
/// 接收平台 SDK 消息的对象（GameObject "Msg"）。支付结果为 "结果码|价格"，0 为支付成功。
/// </summary>
public class Msg : MonoBehaviour
{
    private static Msg mInstance;

    public static Msg Instance
    {
        get
        {
            if (mInstance == null)
            {
                GameObject go = new GameObject("Msg");
                DontDestroyOnLoad(go);
                mInstance = go.AddComponent<Msg>();
            }
            return mInstance;
        }
    }

    // 支付结果回调（界面）
    public Action<string> onCallBack;
    // 按价格发放购买的物品（ManagerMain.OrderManagerCall）
    public Action<string> OrderManager;

    public void PayResult(string result)
    {
        string[] str = result.Split('|');
        // Only code "0" grants items, passing the price part. For example, "0|6" calls
        // OrderManager("6") and then onCallBack("0").
        if (str[0] == "0")
        {
            OrderManager(str[1]);
        }
        // onCallBack runs for every result, whether or not the payment succeeded.
        onCallBack(str[0]);
    }
}
