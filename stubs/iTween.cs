// Stand-in for the iTween plugin: each call adds an iTween component to the target that animates it
// over time (delay, ease, loop type) in its Update and removes itself when the tween ends.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class iTween : MonoBehaviour
{
    public enum LoopType { none, loop, pingPong }

    enum Method { MoveTo, MoveBy, RotateBy, ScaleTo, ShakePosition, ValueTo }

    Method method;
    Dictionary<string, object> args;
    float time = 1f;
    float delay;
    Func<float, float> ease;
    LoopType loopType;
    bool isLocal;
    bool ignoreTimeScale;

    float clock;        // seconds since the call, on the tween's own clock
    bool running;       // past its delay
    bool finished;
    float lastEased;    // MoveBy and RotateBy apply the change since the last step
    Vector3 from, to;
    Color fromColor, toColor;
    float fromValue, toValue;
    bool isColor;

    public static Hashtable Hash(params object[] args)
    {
        if (args.Length % 2 != 0)
        {
            throw new ArgumentException("iTween.Hash takes name, value pairs");
        }
        Hashtable table = new Hashtable();
        for (int i = 0; i < args.Length; i += 2)
        {
            table[args[i]] = args[i + 1];
        }
        return table;
    }

    public static void MoveTo(GameObject target, Hashtable args) { Launch(target, Method.MoveTo, args); }
    public static void MoveBy(GameObject target, Hashtable args) { Launch(target, Method.MoveBy, args); }
    public static void RotateBy(GameObject target, Hashtable args) { Launch(target, Method.RotateBy, args); }
    public static void ScaleTo(GameObject target, Hashtable args) { Launch(target, Method.ScaleTo, args); }
    public static void ShakePosition(GameObject target, Hashtable args) { Launch(target, Method.ShakePosition, args); }
    public static void ValueTo(GameObject target, Hashtable args) { Launch(target, Method.ValueTo, args); }

    static void Launch(GameObject target, Method method, Hashtable table)
    {
        iTween tween = target.AddComponent<iTween>();
        tween.Setup(method, table);
    }

    void Setup(Method m, Hashtable table)
    {
        method = m;
        // Keys are read without regard to case ("easeType" and "easetype" are one key). The table is
        // copied, as callers change and reuse it for the next tween.
        args = new Dictionary<string, object>();
        foreach (DictionaryEntry entry in table)
        {
            args[entry.Key.ToString().ToLowerInvariant()] = entry.Value;
        }
        if (args.ContainsKey("time")) time = Convert.ToSingle(args["time"]);
        if (args.ContainsKey("delay")) delay = Convert.ToSingle(args["delay"]);
        if (args.ContainsKey("islocal")) isLocal = Convert.ToBoolean(args["islocal"]);
        if (args.ContainsKey("ignoretimescale")) ignoreTimeScale = Convert.ToBoolean(args["ignoretimescale"]);
        if (args.ContainsKey("looptype"))
        {
            object loop = args["looptype"];
            loopType = loop is LoopType ? (LoopType)loop : (LoopType)Enum.Parse(typeof(LoopType), loop.ToString(), true);
        }
        ease = EaseFor(args.ContainsKey("easetype") ? args["easetype"].ToString() : "easeOutExpo");
    }

    // MoveTo and MoveBy both move, so they replace each other; the other methods each have their own kind.
    string Kind
    {
        get { return method == Method.MoveBy ? Method.MoveTo.ToString() : method.ToString(); }
    }

    void Update()
    {
        if (finished || args == null)
        {
            return;
        }
        float step = ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
        clock += step;
        if (!running)
        {
            if (clock < delay)
            {
                return;
            }
            Begin();
        }
        else if (step <= 0f)
        {
            return;     // stalled (timeScale 0): nothing moves, no onupdate is sent
        }
        float elapsed = clock - delay;
        if (loopType == LoopType.none)
        {
            if (time <= 0f || elapsed >= time)
            {
                Finish();
                return;
            }
            Apply(elapsed / time);
            return;
        }
        if (time <= 0f)
        {
            Apply(1f);
            return;
        }
        int leg = (int)Math.Floor(elapsed / time);
        float p = (elapsed - leg * time) / time;
        // A ping-pong goes out on even legs and back on odd ones.
        Apply(loopType == LoopType.pingPong && leg % 2 == 1 ? 1f - p : p);
    }

    // The tween starts after its delay: it stops a running tween of its kind on the object and reads
    // its start values now, not at the call.
    void Begin()
    {
        running = true;
        foreach (iTween other in gameObject.GetComponents<iTween>())
        {
            if (other != this && other != null && other.running && !other.finished && other.Kind == Kind)
            {
                other.finished = true;
                Destroy(other);
            }
        }
        switch (method)
        {
            case Method.MoveTo:
                from = isLocal ? transform.localPosition : transform.position;
                to = (Vector3)args["position"];
                break;
            case Method.MoveBy:
            case Method.RotateBy:
                to = args.ContainsKey("amount") ? (Vector3)args["amount"] : Vector3.zero;
                if (args.ContainsKey("x")) to.x = Convert.ToSingle(args["x"]);
                if (args.ContainsKey("y")) to.y = Convert.ToSingle(args["y"]);
                if (args.ContainsKey("z")) to.z = Convert.ToSingle(args["z"]);
                break;
            case Method.ScaleTo:
                from = transform.localScale;
                to = (Vector3)args["scale"];
                break;
            case Method.ShakePosition:
                from = isLocal ? transform.localPosition : transform.position;
                to = (Vector3)args["amount"];
                break;
            case Method.ValueTo:
                isColor = args["from"] is Color;
                if (isColor)
                {
                    fromColor = (Color)args["from"];
                    toColor = (Color)args["to"];
                }
                else
                {
                    fromValue = Convert.ToSingle(args["from"]);
                    toValue = Convert.ToSingle(args["to"]);
                }
                break;
        }
    }

    void Finish()
    {
        finished = true;
        Apply(1f);
        Destroy(this);
    }

    // p is the linear progress 0..1 of the current leg.
    void Apply(float p)
    {
        float e = ease(p);
        switch (method)
        {
            case Method.MoveTo:
                SetPosition(Lerp(from, to, e));
                break;
            case Method.MoveBy:
                // Along the object's own axes, as Translate in local space.
                transform.position = transform.position + transform.rotation * (to * (e - lastEased));
                lastEased = e;
                break;
            case Method.RotateBy:
                // Amounts are in full turns about the object's own axes.
                transform.Rotate(to * (360f * (e - lastEased)));
                lastEased = e;
                break;
            case Method.ScaleTo:
                transform.localScale = Lerp(from, to, e);
                break;
            case Method.ShakePosition:
                // Random offsets within the amount, shrinking linearly to nothing; ends at the start.
                if (finished)
                {
                    SetPosition(from);
                }
                else
                {
                    float left = 1f - p;
                    SetPosition(from + new Vector3(UnityEngine.Random.Range(-to.x, to.x) * left,
                        UnityEngine.Random.Range(-to.y, to.y) * left, UnityEngine.Random.Range(-to.z, to.z) * left));
                }
                break;
            case Method.ValueTo:
                object value;
                if (isColor)
                {
                    value = new Color(fromColor.r + (toColor.r - fromColor.r) * e, fromColor.g + (toColor.g - fromColor.g) * e,
                        fromColor.b + (toColor.b - fromColor.b) * e, fromColor.a + (toColor.a - fromColor.a) * e);
                }
                else
                {
                    value = fromValue + (toValue - fromValue) * e;
                }
                if (args.ContainsKey("onupdate"))
                {
                    GameObject target = args.ContainsKey("onupdatetarget") ? (GameObject)args["onupdatetarget"] : gameObject;
                    target.SendMessage((string)args["onupdate"], value);
                }
                break;
        }
    }

    void SetPosition(Vector3 v)
    {
        if (isLocal)
        {
            transform.localPosition = v;
        }
        else
        {
            transform.position = v;
        }
    }

    static Vector3 Lerp(Vector3 a, Vector3 b, float t)
    {
        return new Vector3(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t);
    }

    // The eases src names, plus easeOutExpo, used when none is given. Each maps 0..1 to 0..1.
    static Func<float, float> EaseFor(string name)
    {
        switch (name.ToLowerInvariant())
        {
            case "linear":
                return t => t;
            case "easeinoutquart":
                return t => t < 0.5f ? 8f * t * t * t * t : 1f - 8f * (1f - t) * (1f - t) * (1f - t) * (1f - t);
            case "easeoutcirc":
                return t => (float)Math.Sqrt(1.0 - (t - 1.0) * (t - 1.0));
            case "easeinoutexpo":
                return t => t <= 0f ? 0f : t >= 1f ? 1f
                    : t < 0.5f ? (float)Math.Pow(2, 20 * t - 10) / 2f : (2f - (float)Math.Pow(2, 10 - 20 * t)) / 2f;
            case "easeinoutback":
                return t =>
                {
                    const float s = 1.70158f * 1.525f;
                    float u = 2f * t;
                    return u < 1f ? u * u * ((s + 1f) * u - s) / 2f : ((u - 2f) * (u - 2f) * ((s + 1f) * (u - 2f) + s) + 2f) / 2f;
                };
            case "easeoutexpo":
                return t => t >= 1f ? 1f : 1f - (float)Math.Pow(2, -10 * t);
            default:
                throw new NotSupportedException("iTween stand-in: no ease named " + name);
        }
    }
}
