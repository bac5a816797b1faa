/// <summary>
/// 炸弹格子：免费数量用 SetCount，购买的数量用 SetPayCount 显示在另一个标签上。
/// </summary>
public class MissileItem : AttackItem
{
    public UILabel lblPayCount;

    public void Init(int id, int count, string icon)
    {
        // Passes false to AttackItem's Init. The paid count is shown separately through
        // SetPayCount.
        Init(id, count, icon, false);
    }

    public void SetPayCount(int count)
    {
        lblPayCount.text = count.ToString();
    }
}
