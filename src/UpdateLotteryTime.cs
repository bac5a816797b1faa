/*
 * Each frame, counts down a cooldown of cd minutes from the time stored under LotteryTime. Until
 * it runs out, the attached button stays disabled and the mm:ss label is shown; after that the
 * button is enabled, its rotation tween plays and the label is hidden. A missing time reads as
 * file time 0, which is long past, so the button is ready at once.
 */
using UnityEngine;
using System;

public class UpdateLotteryTime : MonoBehaviour 
{
    public UILabel _time;
    int cd;
	// Use this for initialization

    TweenRotation tw;

	void Start () 
    {
         gameObject.GetComponent<UIButton>().isEnabled = false;
        cd = int.Parse(StaminaConfig.Instance().get("lotteryTime"));
        tw = gameObject.GetComponent<TweenRotation>();     
	}

	// Update is called once per frame
	void Update () 
    {
        long lastTime = long.Parse(PlayerPrefs.GetString("LotteryTime", "0"));
        TimeSpan t = System.DateTime.Now - System.DateTime.FromFileTime(lastTime);

        // With cd 30 and 100 seconds elapsed, this gives 1700, shown as 28:20.
        int seconds = cd * 60 - (int)t.TotalSeconds;
        if (seconds < 0)
        {
            gameObject.GetComponent<UIButton>().isEnabled = true;
            if (tw)
            {
                tw.enabled = true;
                tw.PlayForward();
            }
            _time.gameObject.SetActive(false);
        }
        else
        {
            if (tw) 
            {
                tw.enabled = false;
            }
            _time.gameObject.SetActive(true);
            gameObject.GetComponent<UIButton>().isEnabled = false;
        }
        float minute = seconds / 60;
        int s = seconds % 60;
        _time.text = ((int)minute).ToString("D2") + ":" + s.ToString("D2");	
	}
}
