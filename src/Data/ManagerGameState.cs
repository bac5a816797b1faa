/*
 * Holds the current game state and shared battle flags. Setting CurState records the last
 * non-pause state and sets Time.timeScale, so pausing and resuming both go through the same
 * setter.
 */
using UnityEngine;

public enum GameState
{
    GS_Battle_Pre,          // 0 地图，进入战斗前
    GS_Select_AttackItem,   // 1 战斗前选择出战
    GS_Game_Play,           // 2 战斗中（UIPause 收到 2 即从战斗中暂停）
    GS_Game_Pause,          // 3
    GS_Game_Over,           // 4
}

/// <summary>
/// 游戏状态；设置状态时 Time.timeScale 随之改变：暂停 0，战斗 1（加速时 2）
/// </summary>
public class ManagerGameState : ToolSingleton<ManagerGameState>
{
    private GameState mCurState = GameState.GS_Battle_Pre;

    // 暂停前的状态（最近一个非暂停状态），暂停结束后回到它
    public GameState preGameState = GameState.GS_Battle_Pre;
    public bool SpeedUp;
    public bool IsBattle;
    public bool IsGamePause;
    public int ActivityId;
    public int ActivityLevel;
    public bool canShowBombItem;

    public GameState CurState
    {
        get { return mCurState; }
        set
        {
            mCurState = value;
            // Pause never overwrites preGameState, so preGameState keeps the state to return to.
            if (value != GameState.GS_Game_Pause)
            {
                preGameState = value;
            }
            if (value == GameState.GS_Game_Pause)
            {
                Time.timeScale = 0;
            }
            else if (value == GameState.GS_Game_Play && SpeedUp)
            {
                Time.timeScale = 2;
            }
            else
            {
                Time.timeScale = 1;
            }
        }
    }

    /// <summary>
    /// param is not used, so this is the same as assigning CurState.
    /// </summary>
    public void ChangeGameState(GameState state, object param)
    {
        CurState = state;
    }
}
