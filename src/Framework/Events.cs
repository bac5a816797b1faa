/// <summary>
/// 全局事件
/// </summary>
public enum EventTypes
{
    /// <summary>
    /// Events are registered and raised by enum value through NotifyManager. For example, CtrTalk
    /// handles UnitStartTalk, and ToolScene raises ChangeSceneFinish with the previous scene and a
    /// parameter string.
    /// </summary>
    StaminaExchange,
    ChangeAttackID,
    ChangeSceneBegin,
    ChangeSceneFinish,
    GoldUpdate,
    DiamondChange,
    StartGame,
    SelectMilitary,
    EnterLevel,
    MilitaryUpgrade,
    MilitaryUpgradeSucceed,
    ReturnMap,
    UnitStartTalk,
    ShowGameResult,
    ShowGift,
    ShowBombItem,
    MilitaryDie,
    MissileExplode,
    ClickMouse,
    LongPress,
    GuideMouse,
    MouseStateChange,
    SpoilsChange,
    UnitAttack,
    UnitAttackUnit,
    AttackBoss,
    UnitBeAttacked,
    UnitBeRepel,
    UnitSubAttackSpeed,
    UnitStopMove,
    UnitByRangeDamage,
    UnitPunchAttack,
}

/// <summary>
/// 房间编辑事件
/// </summary>
public enum EditorEvents
{
    /// <summary>
    /// CtrEditRoom handles these events, each with its argument in param[0]: a room type for
    /// ClickBuildingIcon, a scene position for select and delete, and a drag offset for
    /// EditDragBuiding.
    /// </summary>
    ClickBuildingIcon,
    EditDeleteBuiding,
    EditDragBuiding,
    EditDragEnd,
    EditSelectBuiding,
}

/// <summary>
/// 背包模型事件
/// </summary>
public enum InventoryEvents
{
    UseInventory,
    UseMissile,
}
