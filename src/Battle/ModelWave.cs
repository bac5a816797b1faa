/// <summary>
/// 敌方波次。GetBossId 是守城首领的 TemplateMilitary id：表里第一个防守单位。
/// </summary>
public class ModelWave
{
    int bossId;

    public ModelWave()
    {
        // Keeps the first defense-unit id the table enumeration yields. bossId stays 0 when the
        // table has none.
        foreach (var item in CsvDoubleKeyManager.Instance.GetCsv<TemplateMilitary>())
        {
            if (ConstantFun.IsDefenseMilitary(item.Key))
            {
                bossId = item.Key;
                break;
            }
        }
    }

    public int GetBossId()
    {
        return bossId;
    }
}
