// Stand-in for the NGUI plugin's widgets, layout, buttons, event listener, tweens, EventDelegate and NGUITools
// (not NGUI's code; written from the game's calls). Nothing is drawn: widgets keep what the code sets.
using System.Collections.Generic;
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    public Color color = Color.white;
    public int depth;
}

public class UILabel : UIWidget
{
    public string text = "";
}

public class UISprite : UIWidget
{
    public string spriteName = "";
    public void MakePixelPerfect() { }
}

public class UIProgressBar : UIWidget
{
    float v = 1f;
    public UIWidget foregroundWidget;
    public float value { get { return v; } set { v = Mathf.Clamp01(value); } }
}

public class UISlider : UIProgressBar { }

// Active children in a row, cellWidth apart, in child order.
public class UIGrid : MonoBehaviour
{
    public float cellWidth = 200f;
    public void Reposition()
    {
        int i = 0;
        foreach (Transform t in transform) if (t.gameObject.activeSelf) t.localPosition = new Vector3(cellWidth * i++, 0, 0);
    }
}

// Active children in a column, cellHeight apart downwards, in child order.
public class UITable : MonoBehaviour
{
    public float cellHeight = 100f;
    public void Reposition()
    {
        int i = 0;
        foreach (Transform t in transform) if (t.gameObject.activeSelf) t.localPosition = new Vector3(0, -cellHeight * i++, 0);
    }
}

public class UIScrollView : MonoBehaviour
{
    public void UpdatePosition() { }
}

public class UIDragScrollView : MonoBehaviour
{
    public UIScrollView scrollView;
}

public class UIPanel : MonoBehaviour
{
    public Vector2 cachedClipRange;
}

// A disabled button takes no click: GameObject.SendMessage drops OnClick/OnPress for its object.
public class UIButton : MonoBehaviour
{
    public bool isEnabled = true;
    string normal;
    // Also shown on the object's sprite.
    public string normalSprite
    {
        get { return normal; }
        set { normal = value; UISprite s = gameObject.GetComponent<UISprite>(); if (s != null) s.spriteName = value; }
    }
}

public class UIToggledObjects : MonoBehaviour
{
    public List<GameObject> activate = new List<GameObject>();
    public List<GameObject> deactivate = new List<GameObject>();

    // A click on the tab turns its objects on and the others off (in place of the toggle beside it in a prefab).
    void OnClick()
    {
        foreach (GameObject g in activate) g.SetActive(true);
        foreach (GameObject g in deactivate) g.SetActive(false);
    }
}

// Turns the OnClick message of its object into its delegate.
public class UIEventListener : MonoBehaviour
{
    public delegate void VoidDelegate(GameObject go);
    public VoidDelegate onClick;

    public static UIEventListener Get(GameObject go)
    {
        return go.GetComponent<UIEventListener>() ?? go.AddComponent<UIEventListener>();
    }
    void OnClick() { if (onClick != null) onClick(gameObject); }
}

// Runs only after Play*, over unscaled frame time; at the end it sets the end value, disables itself and calls onFinished.
public abstract class UITweener : MonoBehaviour
{
    public enum Method { Linear }
    public Method method;
    public float duration = 1f;
    public List<EventDelegate> onFinished = new List<EventDelegate>();
    float factor;
    bool forward = true, playing;

    public void PlayForward() { Play(true); }
    public void PlayReverse() { Play(false); }
    public void Play(bool forward) { this.forward = forward; playing = true; enabled = true; }
    public void ResetToBeginning() { factor = forward ? 0f : 1f; OnUpdate(factor); }

    void Update()
    {
        if (!playing) return;
        factor += (forward ? 1f : -1f) * Time.unscaledDeltaTime / Mathf.Max(duration, 0.0001f);
        bool end = forward ? factor >= 1f : factor <= 0f;
        if (end) factor = forward ? 1f : 0f;
        OnUpdate(factor);
        if (!end) return;
        playing = false;
        enabled = false;
        EventDelegate.Execute(onFinished);
    }

    protected abstract void OnUpdate(float f);
}

public class TweenScale : UITweener
{
    public Vector3 from = Vector3.one, to = Vector3.one;
    protected override void OnUpdate(float f) { transform.localScale = Vector3.LerpUnclamped(from, to, f); }
}

public class TweenPosition : UITweener
{
    public Vector3 from, to;
    protected override void OnUpdate(float f) { transform.localPosition = Vector3.LerpUnclamped(from, to, f); }
}

public class TweenRotation : UITweener
{
    public Vector3 from, to;
    protected override void OnUpdate(float f) { transform.localEulerAngles = Vector3.LerpUnclamped(from, to, f); }
}

// Sets the alpha of the widget on the same object.
public class TweenAlpha : UITweener
{
    public float from = 1f, to = 1f;
    protected override void OnUpdate(float f)
    {
        UIWidget w = (UIWidget)gameObject.Get(typeof(UIWidget));
        if (w != null) w.color.a = from + (to - from) * f;
    }
}

// A callback, or a method named on a target behaviour (as a prefab wires it).
public class EventDelegate
{
    public delegate void Callback();
    Callback callback;
    MonoBehaviour target;
    string methodName;

    public EventDelegate(Callback call) { callback = call; }
    internal EventDelegate(MonoBehaviour target, string methodName) { this.target = target; this.methodName = methodName; }

    void Execute()
    {
        if (callback != null) callback();
        else if (target)
        {
            var m = Engine.Method(target.GetType(), methodName);
            if (m != null) Engine.Call(target, m, m.GetParameters().Length == 0 ? null : new object[1]);
        }
    }

    internal static void Execute(List<EventDelegate> list)
    {
        foreach (EventDelegate d in list.ToArray()) d.Execute();
    }

    public static EventDelegate Set(List<EventDelegate> list, Callback callback)
    {
        list.Clear();
        if (callback == null) return null;
        EventDelegate d = new EventDelegate(callback);
        list.Add(d);
        return d;
    }

    internal EventDelegate Remap(Dictionary<Object, Object> map)
    {
        Object t;
        return new EventDelegate(callback) { target = target != null && map.TryGetValue(target, out t) ? (MonoBehaviour)t : target, methodName = methodName };
    }
}

public static class NGUITools
{
    // Instantiates prefab under parent, reset to the parent's origin, on the parent's layer.
    public static GameObject AddChild(GameObject parent, GameObject prefab)
    {
        GameObject go = (GameObject)Object.Instantiate(prefab);
        if (parent != null)
        {
            Transform t = go.transform;
            t.SetParent(parent.transform, false);
            t.localPosition = Vector3.zero;
            t.localRotation = Quaternion.identity;
            t.localScale = Vector3.one;
            go.layer = parent.layer;
        }
        return go;
    }

    public static void SetActive(GameObject go, bool state) { go.SetActive(state); }

    // No speaker: nothing is played.
    public static void PlaySound(AudioClip clip) { }
}
