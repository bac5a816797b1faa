/// <summary>
/// 启动时读入所有配置表，然后通知 ManagerMain 配置已读完
/// </summary>
public class DataManager : ToolSingleton<DataManager>
{
    /// <summary>
    /// Runs when the singleton component is created. base.Awake registers it as the instance and
    /// keeps it across scene loads before any table is read.
    /// </summary>
    public override void Awake()
    {
        base.Awake();
        // The returned tables are discarded, so these calls are made only to read each table.
        // Single-key tables go through CsvManager and two-key tables go through
        // CsvDoubleKeyManager.
        CsvManager.Instance.GetCsv<TemplateShop>();
        CsvManager.Instance.GetCsv<TemplateCastleMap>();
        CsvManager.Instance.GetCsv<TemplateMissile>();
        CsvManager.Instance.GetCsv<TemplateEditRoom>();
        CsvManager.Instance.GetCsv<TemplateMoney>();
        CsvDoubleKeyManager.Instance.GetCsv<TemplateMilitary>();
        CsvDoubleKeyManager.Instance.GetCsv<TemplateAchievement>();
        CsvDoubleKeyManager.Instance.GetCsv<EffectProp>();
        CsvDoubleKeyManager.Instance.GetCsv<FirstRechargeConfig>();
        CsvDoubleKeyManager.Instance.GetCsv<RoomDatas>();
        // This call comes last, so ManagerMain is told only after every table above has been
        // requested.
        ManagerMain.LoadConfigFinish();
    }
}
