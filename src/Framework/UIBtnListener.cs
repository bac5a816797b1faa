/*
 * Get reuses or adds one listener per GameObject. The listener stores a single callback and an
 * integer id, and OnClick passes both back with the object when NGUI sends the click message.
 */
using UnityEngine;

/// <summary>
/// 按钮点击带一个 id 回调（NGUI 发 OnClick 消息）
/// </summary>
public class UIBtnListener : MonoBehaviour
{
    public delegate void IntDelegate(GameObject go, int id);

    IntDelegate onClick;
    int id;

    public static UIBtnListener Get(GameObject go)
    {
        UIBtnListener listener = go.GetComponent<UIBtnListener>();
        if (listener == null)
        {
            listener = go.AddComponent<UIBtnListener>();
        }
        return listener;
    }

    public void SetClickListener(IntDelegate callback, int id)
    {
        // Replaces any earlier callback, since only one is kept.
        onClick = callback;
        this.id = id;
    }

    public void OnClick()
    {
        if (onClick != null)
        {
            onClick(gameObject, id);
        }
    }
}
