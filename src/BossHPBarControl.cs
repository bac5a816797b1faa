/*
 * Draws a boss health bar split into stacked layers of OneInBarHPQuantity HP each. InitBoosBar
 * sets the starting layer, UpdateBossBar sets the front bar and the current layer index, and
 * Update runs every frame. Each frame it drains a trailing bar toward the front one, stepping down
 * one layer at a time, and it colors and orders the widgets by layer. The old layer index in
 * _BossOldBarNum lags behind the new one until the trailing bar has caught up.
 */
using UnityEngine;

public class BossHPBarControl : MonoBehaviour
{
    public UIProgressBar HPBar;
    public UIProgressBar HPBarBack;
    public UIProgressBar HPBarBackShade;
    public UISprite HPBackSprite;
    public UILabel HPLabel;
    public GameObject ObjBarCount;
    public int OneInBarHPQuantity;
    public Color[] BarColorList;
    public float BarBackReduceSpeed = 0.1f;
    public UISprite HeadIcon;

    private int _BarColorIndex;
    private int _BackBarColorIndex;
    private int _BackBarFillin;
    private int _BossNewBarNum;
    private int _BossOldBarNum;

    /// <summary>
    /// Wraps a layer index into BarColorList. A negative value becomes the last index and any other
    /// value is taken modulo the length, so with 4 colors 5 maps to 1 and -1 maps to 3.
    /// </summary>
    private int TBarColorIndex
    {
        get { return _BarColorIndex; }
        set
        {
            if (value < 0) { value = BarColorList.Length - 1; }
            value %= BarColorList.Length;
            _BarColorIndex = value;
        }
    }
    private int TBackBarColorIndex
    {
        get { return _BackBarColorIndex; }
        set
        {
            if (value < 0) { value = BarColorList.Length - 1; }
            value %= BarColorList.Length;
            _BackBarColorIndex = value;
        }
    }
    private int TBackBarFillin
    {
        get { return _BackBarFillin; }
        set
        {
            if (value < 0) { value = BarColorList.Length - 1; }
            value %= BarColorList.Length;
            _BackBarFillin = value;
        }
    }

    private void Update()
    {

        HPBarBackShade.value = HPBarBack.value;

        TBarColorIndex = _BossNewBarNum;
        TBackBarColorIndex = _BossOldBarNum;
        // The backdrop sprite takes the color of the layer beneath the draining one; at index 0
        // the setter turns -1 into the last color.
        TBackBarFillin = TBackBarColorIndex - 1;

        if (HPBar.value < HPBarBack.value || _BossOldBarNum > _BossNewBarNum)
        {
            HPBarBack.value -= Time.deltaTime * BarBackReduceSpeed;
            // When the trailing bar is nearly empty and whole layers are still owed, it refills
            // and the old index drops by one, so going from layer 3 to layer 1 drains two full
            // bars.
            if (HPBarBack.value < 0.01f && _BossOldBarNum != 0 && _BossOldBarNum > _BossNewBarNum)
            {
                HPBarBack.value = 1f;
                _BossOldBarNum -= 1;
            }
        }

        HPBar.foregroundWidget.color = BarColorList[TBarColorIndex];
        HPBarBack.foregroundWidget.color = BarColorList[TBackBarColorIndex];
        HPBackSprite.color = BarColorList[TBackBarFillin];

        HPBarBack.foregroundWidget.depth = _BossOldBarNum > _BossNewBarNum ? 7 : 3;
        HPBarBackShade.foregroundWidget.depth = _BossOldBarNum > _BossNewBarNum ? 8 : 4;
        HPBackSprite.depth = _BossOldBarNum > _BossNewBarNum ? 5 : 1;

        // On the last layer there is nothing beneath, so the backdrop is made fully transparent.
        if (_BossOldBarNum == 0) { HPBackSprite.color = new Color(0, 0, 0, 0); }

        ObjBarCount.SetActive(_BossOldBarNum > 0 ? true : false);
        HPLabel.text = System.Convert.ToString(_BossOldBarNum + 1);

        // Drain speed grows with the layer gap. The checks run in rising order, so the last match
        // wins; a gap of 12 gives 2 per second.
        int barDif = Mathf.Abs(_BossNewBarNum - _BossOldBarNum);
        if (barDif == 0) { BarBackReduceSpeed = 0.1f; }
        if (barDif >= 1 || barDif == 0 && HPBar.value == 0) { BarBackReduceSpeed = 1; }
        if (barDif >= 5) { BarBackReduceSpeed = 1.5f; }
        if (barDif >= 10) { BarBackReduceSpeed = 2; }
        if (barDif >= 15) { BarBackReduceSpeed = 3; }
        if (barDif >= 20) { BarBackReduceSpeed = 4; }

        HPBar.foregroundWidget.gameObject.SetActive(HPBar.value != 0 ? true : false);
        HPBarBack.foregroundWidget.gameObject.SetActive(HPBarBack.value != 0 ? true : false);
        HPBarBackShade.foregroundWidget.gameObject.SetActive(HPBarBackShade.value != 0 ? true : false);
    }

    /// <summary>
    /// At 0 HP, C# truncation gives (0-1)%1000+1 = 0 and (0-1)/1000 = 0, so the bar is empty on
    /// layer 0.
    /// </summary>
    public void UpdateBossBar(int _LCBossHealth, int _LCBossHealthStart)
    {
        // Example: with 1000 per layer and 2350 HP, the bar shows 0.35 and the layer number is 2;
        // 2000 HP is layer 1 at full, as in InitBoosBar.
        HPBar.value = (float)((_LCBossHealth - 1) % OneInBarHPQuantity + 1) / OneInBarHPQuantity;
        _BossNewBarNum = (_LCBossHealth - 1) / OneInBarHPQuantity;
    }

    public void InitBoosBar(int _LCBossHealth, int _LCBossHealthStart, string headIcon)
    {
        HPLabel.text = System.Convert.ToString(_LCBossHealth / OneInBarHPQuantity);
        HPBar.value = 1;
        HPBarBack.value = HPBar.value;
        _BossNewBarNum = _LCBossHealth / OneInBarHPQuantity - 1;
        _BossOldBarNum = _BossNewBarNum;
        HeadIcon.spriteName = headIcon;
    }
}
