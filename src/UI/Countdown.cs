/*
 * Counts restTime down in Update and shows it rounded up, so 2.3 seconds left shows 3. IsTimeOut
 * also needs the object to be active.
 */
using UnityEngine;

/// <summary>
/// 倒计时：在标签上显示剩余秒数，到 0 停止。显示着且走到 0 时 IsTimeOut 为 true（战场据此判负）。
/// </summary>
public class Countdown : MonoBehaviour
{
    public UILabel label;
    float restTime;

    public bool IsTimeOut
    {
        get { return gameObject.activeSelf && restTime <= 0; }
    }

    public void StartCount(int seconds)
    {
        restTime = seconds;
        label.text = seconds.ToString();
    }

    void Update()
    {
        // restTime starts at 0 before StartCount, so an active countdown that was never started
        // already reports a timeout.
        if (restTime <= 0)
        {
            return;
        }
        restTime -= Time.deltaTime;
        if (restTime < 0)
        {
            restTime = 0;
        }
        label.text = Mathf.CeilToInt(restTime).ToString();
    }
}
