using UnityEngine;

/// <summary>
/// 倒计时：在标签上显示剩余秒数，到 0 停止。
/// </summary>
public class Countdown : MonoBehaviour
{
    public UILabel label;
    float restTime;

    public void StartCount(int seconds)
    {
        restTime = seconds;
        label.text = seconds.ToString();
    }

    void Update()
    {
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
