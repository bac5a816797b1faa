/*
 * Shows a resource count by reading the gold model's number once, then updating the label whenever
 * the model reports the given type.
 */
using UnityEngine;
using Core.MVC;

/// <summary>
/// 玩家自己的资源数量（金币等）：显示模型里该资源的数量，模型以资源类型为事件报出新数量时随之更新。
/// </summary>
public class SelfItem : UIView
{
    public UILabel lblCount;

    public void Init(Model model, SourceTypes type)
    {
        base.Init(model);
        // Casts to ModelGold, so model must be a ModelGold.
        lblCount.text = ((ModelGold)model).curGoldNum.ToString();
        BindModel(type, delegate(object[] param) {
            lblCount.text = param[0].ToString();
        });
    }
}
