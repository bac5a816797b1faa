using UnityEngine;
using Core.MVC;
using System;

/// <summary>
/// Stamina display that refills one point every recover minutes until it reaches MaxCount, with the
/// count saved under key 55001.
/// </summary>
public class StaminaUpdate : MonoBehaviour 
{
    public UILabel _curStamina;
    public UILabel _curTime;

    int MaxCount;
    int cd;
	// Use this for initialization
	void Start () 
    {
        // The cap is the configured max plus a bonus saved under 55000.
        MaxCount = PlayerPrefs.GetInt(55000.ToString(), 0) + StaminaConfig.Instance().getInt("max");
        int curStamina = PlayerPrefs.GetInt(((int)InventoryID.IID_CostItem_Crystal).ToString(), 0);

        string lastRecordTime = PlayerPrefs.GetString("StaminaTime", "0");
        // At full stamina the timer is restarted, so a refill cycle always begins when stamina
        // first drops below the cap.
        if (lastRecordTime == "0" || MaxCount == curStamina)
        {
            long ticks = System.DateTime.Now.ToFileTime();
            PlayerPrefs.SetString("StaminaTime", ticks.ToString());
        }
        cd = StaminaConfig.Instance().getInt("recover");

        _curStamina.text = curStamina.ToString() + "/" + MaxCount;
	}
	
	// Update is called once per frame
	void Update () 
    {
        int key = (int)InventoryID.IID_CostItem_Crystal;
        int curStamina = PlayerPrefs.GetInt(key.ToString(), 0);

        // At or above the cap the timer label is hidden, no refill happens and the timer is kept
        // at now, so a refill cycle begins when stamina drops below the cap.
        bool isActiveTime = curStamina < MaxCount;
        _curTime.transform.gameObject.SetActive(isActiveTime);
        _curStamina.text = curStamina.ToString() + "/" + MaxCount;
        if (!isActiveTime)
        {
            PlayerPrefs.SetString("StaminaTime", System.DateTime.Now.ToFileTime().ToString());
            return;
        }
        
        string savedTicks = PlayerPrefs.GetString("StaminaTime", "0");

        TimeSpan t = System.DateTime.Now - System.DateTime.FromFileTime( long.Parse(savedTicks));
        int seconds = cd * 60 - (int)t.TotalSeconds;
        if (seconds <= 0 )
        {
            // The timer resets to now, so the leftover part of a cycle (-700 mod 300 = 100 s in
            // that example) is dropped.
            long ticks = System.DateTime.Now.ToFileTime();
            PlayerPrefs.SetString("StaminaTime", ticks.ToString());

            // This grants the cycles that passed while away. With cd = 5 and seconds = -700, that
            // is 700 / 300 + 1 = 3 points, clamped to MaxCount.
            int addCount = Mathf.Abs(seconds) / (cd * 60) + 1;
            addCount += PlayerPrefs.GetInt(key.ToString(), 0);
            if (addCount > MaxCount)
            {
                addCount = MaxCount;
            }
            PlayerPrefs.SetInt(key.ToString(), addCount);

            _curStamina.text = PlayerPrefs.GetInt(key.ToString(), 0).ToString() + "/" + MaxCount;
            // The countdown starts a full cycle again from the reset.
            seconds = cd * 60;
        }
        float minute = seconds / 60;
        int s = seconds % 60;
        _curTime.text = ((int)minute).ToString("D2") + ":" + s.ToString("D2");
	}
}
