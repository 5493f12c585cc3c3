// Stand-in for iTween: each tween is an iTween component on the tweened GameObject that moves, scales,
// shakes or counts a value in its Update, then sets the exact end value, sends "oncomplete" and removes itself.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class iTween : MonoBehaviour
{
    /// <summary>
    /// Only five ease types exist in this stub; iTween's EaseType names many more, such as
    /// easeInOutSine and spring.
    /// </summary>
    public enum EaseType { linear, easeInCubic, easeOutCubic, easeOutExpo, easeOutBounce }

    enum Kind { Value, Move, Scale, Shake }

    Kind kind;
    float time, delay, elapsed, fromValue, toValue;
    EaseType easeType = EaseType.easeOutExpo;
    Vector3 from, to;
    Quaternion shakeStart;
    bool started, hasFrom, done;
    string onUpdate, onComplete;

    public static Hashtable Hash(params object[] args)
    {
        Hashtable hash = new Hashtable();
        // With an odd number of arguments the last one is dropped here; iTween's Hash logs an
        // error and returns null instead.
        for (int i = 0; i + 1 < args.Length; i += 2) hash[args[i]] = args[i + 1];
        return hash;
    }

    // iTween needs no preparation: the first tween on target sets itself up.
    public static void Init(GameObject target) { }

    public static void Stop(GameObject target)
    {
        foreach (iTween tween in target.GetComponents<iTween>()) tween.Finish();
    }

    public static void ValueTo(GameObject target, Hashtable args)
    {
        Dictionary<string, object> a = Read(args);
        iTween tween = Launch(target, Kind.Value, a);
        tween.fromValue = Convert.ToSingle(a["from"]);
        tween.toValue = Convert.ToSingle(a["to"]);
        tween.onUpdate = Get<string>(a, "onupdate", null);
    }

    public static void MoveTo(GameObject target, Vector3 position, float time)
    {
        MoveTo(target, Hash("position", position, "time", time));
    }

    public static void MoveTo(GameObject target, Hashtable args)
    {
        Dictionary<string, object> a = Read(args);
        Launch(target, Kind.Move, a).to = (Vector3)a["position"];
    }

    public static void ScaleTo(GameObject target, Vector3 scale, float time)
    {
        ScaleTo(target, Hash("scale", scale, "time", time));
    }

    public static void ScaleTo(GameObject target, Hashtable args)
    {
        Dictionary<string, object> a = Read(args);
        Launch(target, Kind.Scale, a).to = (Vector3)a["scale"];
    }

    // Jumps to "scale" at once and tweens back to the scale the object had.
    public static void ScaleFrom(GameObject target, Hashtable args)
    {
        Dictionary<string, object> a = Read(args);
        iTween tween = Launch(target, Kind.Scale, a);
        tween.to = target.transform.localScale;
        tween.from = (Vector3)a["scale"];
        tween.hasFrom = true;
        target.transform.localScale = tween.from;
    }

    // Shakes the local rotation by up to "amount" degrees per axis, fading out, then restores it.
    public static void ShakeRotation(GameObject target, Hashtable args)
    {
        Dictionary<string, object> a = Read(args);
        iTween tween = Launch(target, Kind.Shake, a);
        tween.to = (Vector3)a["amount"];
        tween.easeType = Get(a, "easetype", EaseType.linear);
    }

    static Dictionary<string, object> Read(Hashtable args)
    {
        Dictionary<string, object> a = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
        foreach (DictionaryEntry e in args) a[e.Key.ToString()] = e.Value;
        return a;
    }

    static T Get<T>(Dictionary<string, object> a, string key, T fallback)
    {
        return a.TryGetValue(key, out object v) && v is T t ? t : fallback;
    }

    static float GetFloat(Dictionary<string, object> a, string key, float fallback)
    {
        return a.TryGetValue(key, out object v) ? Convert.ToSingle(v) : fallback;
    }

    // A new tween replaces a running one of the same kind on the same object.
    static iTween Launch(GameObject target, Kind kind, Dictionary<string, object> a)
    {
        foreach (iTween other in target.GetComponents<iTween>())
            if (other.kind == kind) other.Finish();
        iTween tween = target.AddComponent<iTween>();
        tween.kind = kind;
        tween.time = GetFloat(a, "time", 1f);
        tween.delay = GetFloat(a, "delay", 0f);
        tween.easeType = Get(a, "easetype", EaseType.easeOutExpo);
        tween.onComplete = Get<string>(a, "oncomplete", null);
        return tween;
    }

    void Update()
    {
        if (done) return;
        elapsed += Time.deltaTime;
        if (elapsed < delay) return;
        if (!started)
        {
            started = true;
            if (kind == Kind.Move) from = transform.position;
            else if (kind == Kind.Scale && !hasFrom) from = transform.localScale;
            else if (kind == Kind.Shake) shakeStart = transform.localRotation;
        }
        float t = time > 0f ? Mathf.Min(1f, (elapsed - delay) / time) : 1f;
        Apply(Ease(easeType, t), t >= 1f);
        if (t < 1f) return;
        Finish();
        // The message always goes to this object with no argument; iTween also reads
        // "oncompletetarget" and "oncompleteparams" to pick the receiver and the value it sends.
        if (onComplete != null) gameObject.SendMessage(onComplete);
    }

    void Apply(float e, bool end)
    {
        switch (kind)
        {
            case Kind.Value:
                float value = end ? toValue : fromValue + (toValue - fromValue) * e;
                if (onUpdate != null) gameObject.SendMessage(onUpdate, value);
                break;
            case Kind.Move: transform.position = end ? to : from + (to - from) * e; break;
            case Kind.Scale: transform.localScale = end ? to : from + (to - from) * e; break;
            case Kind.Shake:
                float k = 1f - e;
                transform.localRotation = end ? shakeStart : shakeStart * Quaternion.Euler(UnityEngine.Random.Range(-to.x, to.x) * k,
                    UnityEngine.Random.Range(-to.y, to.y) * k, UnityEngine.Random.Range(-to.z, to.z) * k);
                break;
        }
    }

    void Finish()
    {
        if (done) return;
        done = true;
        Destroy(this);
    }

    static float Ease(EaseType type, float t)
    {
        switch (type)
        {
            case EaseType.easeInCubic: return t * t * t;
            case EaseType.easeOutCubic: return 1f - (1f - t) * (1f - t) * (1f - t);
            case EaseType.easeOutExpo: return 1f - Mathf.Pow(2f, -10f * t);
            case EaseType.easeOutBounce:
                if (t < 1f / 2.75f) return 7.5625f * t * t;
                if (t < 2f / 2.75f) { t -= 1.5f / 2.75f; return 7.5625f * t * t + 0.75f; }
                if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return 7.5625f * t * t + 0.9375f; }
                t -= 2.625f / 2.75f;
                return 7.5625f * t * t + 0.984375f;
            default: return t;
        }
    }
}
