/// <summary>
/// 层名，用 ToString() 传给 LayerMask.NameToLayer
/// </summary>
public enum Layers
{
    /// <summary>
    /// Each name must match a project layer name exactly, because ToString feeds NameToLayer.
    /// </summary>
    Military,
    UI,
}

public enum SceneNames
{
    /// <summary>
    /// ToScene passes these names to Application.LoadLevel through ToString, so each must equal a
    /// scene name.
    /// </summary>
    SceneLevel,
    SceneBattle,
    SceneActivity,
    SceneEditor,
}

public enum MouseState
{
    None,
    Down,
}

public enum SourceTypes
{
    Gold,
}

public enum UISound
{
    UI_Button_Click,
    UI_Click_Enter,
    UI_Close_Panel,
    UI_Military_Upgrade,
}

public enum ShowGiftType
{
    SGT_Fail,
    SGT_Win,
}

/// <summary>
/// 商店表 moneytype / coinType 列的值
/// </summary>
public enum MoneyType
{
    /// <summary>
    /// These explicit values are the numbers stored in the table columns.
    /// </summary>
    MT_Rmb = 1,
    MT_Diamond = 2,
}

/// <summary>
/// 成就表 Condition 的第一个值
/// </summary>
public enum AchCondition
{
    /// <summary>
    /// Values must equal the first number in the Condition column.
    /// </summary>
    ACondition_Building_Destory = 1,
    ACondition_Military_Upgrade = 2,
    ACondition_Bomb_UseCount = 3,
    ACondition_Normal_AllStarCount = 4,
    ACondition_Difficult_AllStarCount = 5,
    ACondition_Appoint_Normal_StarCount = 6,
    ACondition_Appoint_Difficult_StarCount = 7,
}

public enum PlayerPrefsKeys
{
    /// <summary>
    /// Values double as item ids and PlayerPrefs keys, so MONEY_KEY equals the gold id 50001.
    /// </summary>
    MONEY_KEY = 50001,
    WATER_BOX = 50002,
    SHIELD = 50003,
    STRONG_MEDICINE = 50004,
}
