using UnityEngine;
using Core.MVC;

/// <summary>
/// 玩家自己的资源数量（金币等），数量存在 PlayerPrefs 里以资源ID为键。
/// </summary>
public class SelfItem : UIView
{
    public UILabel lblCount;

    public void Init(Model model, SourceTypes type)
    {
        base.Init(model);
        int id = 50001;
        lblCount.text = PlayerPrefs.GetInt(id.ToString(), 0).ToString();
    }
}
