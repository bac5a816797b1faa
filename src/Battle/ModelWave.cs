/// <summary>
/// 敌方波次。bossId 是守城 boss 的 TemplateMilitary id，默认取表里第一个防守单位。
/// </summary>
public class ModelWave
{
    public int bossId;

    public ModelWave()
    {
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
