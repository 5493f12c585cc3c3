// Stand-in for NGUI: widgets (labels, sprites, textures, progress bar), grid, scroll view, tweens,
// NGUITools.AddChild, and UIEventTrigger/EventDelegate, which call a method by name so the host can click.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    public enum Pivot { TopLeft, Top }

    public Color color = Color.white;
    public int width = 100;
    public int height = 100;
}

public class UILabel : UIWidget
{
    public string text = "";
}

public class UISprite : UIWidget
{
    public string spriteName;
}

public class UITexture : UIWidget
{
    public Texture mainTexture;

    // Sizes the widget to the texture's own pixels.
    public void MakePixelPerfect()
    {
        if (mainTexture == null) return;
        width = mainTexture.width;
        height = mainTexture.height;
    }
}

// The bar's fill: 0 empty, 1 full; the game may push it past 1.
public class UIProgressBar : MonoBehaviour
{
    public float value = 1f;
}

public class UIScrollView : MonoBehaviour { }

// The spring that eases a scroll view to a spot; the game only looks it up and removes it.
public class SpringPanel : MonoBehaviour { }

// Lays its children out in rows of maxPerLine cells (0: one row), placed by pivot. Enabling it
// repositions them on its next Update, after which it switches itself off.
public class UIGrid : MonoBehaviour
{
    public int maxPerLine;
    public float cellWidth = 200f;
    public float cellHeight = 200f;
    public UIWidget.Pivot pivot = UIWidget.Pivot.TopLeft;

    public List<Transform> GetChildList()
    {
        List<Transform> list = new List<Transform>();
        for (int i = 0; i < transform.childCount; i++) list.Add(transform.GetChild(i));
        return list;
    }

    public void Reposition()
    {
        List<Transform> children = GetChildList();
        if (children.Count == 0) return;
        int perLine = maxPerLine > 0 ? maxPerLine : children.Count;
        int columns = Mathf.Min(perLine, children.Count), rows = (children.Count + perLine - 1) / perLine;
        int p = (int)pivot;
        // Pivot values in NGUI's 3 x 3 order: column p % 3 (0 left, 1 centre), row p / 3 (0 top).
        float shiftX = (p % 3) * 0.5f * (columns - 1) * cellWidth, shiftY = (p / 3) * 0.5f * (rows - 1) * cellHeight;
        for (int i = 0; i < children.Count; i++)
            children[i].localPosition = new Vector3((i % perLine) * cellWidth - shiftX, -(i / perLine) * cellHeight + shiftY,
                children[i].localPosition.z);
    }

    void Update()
    {
        Reposition();
        enabled = false;
    }
}

// A tween runs from its start to its end over duration seconds while enabled, then switches off.
public abstract class UITweener : MonoBehaviour
{
    public float duration = 1f;
    float factor;

    void Update()
    {
        factor = duration > 0f ? Mathf.Min(1f, factor + Time.deltaTime / duration) : 1f;
        Sample(factor);
        if (factor >= 1f) enabled = false;
    }

    public void ResetToBeginning()
    {
        factor = 0f;
        Sample(0f);
    }

    protected abstract void Sample(float f);
}

public class TweenScale : UITweener
{
    public Vector3 from = Vector3.one;
    public Vector3 to = Vector3.one;

    protected override void Sample(float f) { transform.localScale = Vector3.Lerp(from, to, f); }
}

public class TweenPosition : UITweener
{
    public Vector3 from;
    public Vector3 to;

    protected override void Sample(float f) { transform.localPosition = Vector3.Lerp(from, to, f); }
}

public class UIEventTrigger : MonoBehaviour
{
    public List<EventDelegate> onClick = new List<EventDelegate>();
}

// A method of a target called by name with the values of its parameters (one per method parameter).
public class EventDelegate
{
    public class Parameter
    {
        public object value;

        public Parameter() { }
        public Parameter(Object obj) { value = obj; }
    }

    public Parameter[] parameters = new Parameter[0];
    readonly MonoBehaviour target;
    readonly MethodInfo method;

    public EventDelegate(MonoBehaviour target, string methodName)
    {
        this.target = target;
        const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic
            | BindingFlags.DeclaredOnly;
        for (System.Type t = target.GetType(); t != null && method == null; t = t.BaseType)
            method = t.GetMethods(flags).FirstOrDefault(m => m.Name == methodName);
        if (method != null) parameters = method.GetParameters().Select(_ => new Parameter()).ToArray();
    }

    // Returns false when there is nothing to call (destroyed target or unknown method).
    public bool Execute()
    {
        if (method == null || !target) return false;
        object[] args = parameters.Select(p => p?.value).ToArray();
        method.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);
        return true;
    }

    public static void Add(List<EventDelegate> list, EventDelegate del)
    {
        if (!list.Contains(del)) list.Add(del);
    }

    public static void Execute(List<EventDelegate> list)
    {
        if (list == null) return;
        for (int i = 0; i < list.Count; i++) list[i].Execute();
    }
}

public static class NGUITools
{
    // A copy of prefab under parent, at the parent's origin, unrotated and at scale one.
    public static GameObject AddChild(GameObject parent, GameObject prefab)
    {
        GameObject go = Object.Instantiate(prefab);
        Transform t = go.transform;
        t.parent = parent.transform;
        t.localPosition = Vector3.zero;
        t.localRotation = Quaternion.identity;
        t.localScale = Vector3.one;
        return go;
    }
}
