// Stand-in for the iTween library: each tween is a component on its target, advanced in its Update in scaled time.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class iTween : MonoBehaviour
{
    public enum EaseType { linear, easeInOutCubic, easeOutExpo }
    public enum LoopType { none, loop, pingPong }

    // Live tweens, for Stop and StopByName.
    static readonly List<iTween> all = new List<iTween>();

    Hashtable args;
    string type, method;
    float time, wait, run;
    bool started, running, reverse, done, local;
    EaseType ease;
    LoopType loop;
    Vector3 a, b;          // move, scale: start and end; shake: origin and amount
    float[] from, to;      // value: a float, or the four channels of a colour

    public static Hashtable Hash(params object[] pairs)
    {
        var h = new Hashtable();
        // An odd number of arguments drops the last one in this stub, whereas iTween logs an error
        // and returns null.
        for (int i = 0; i + 1 < pairs.Length; i += 2)
        {
            h[pairs[i]] = pairs[i + 1];
        }
        return h;
    }

    public static void ValueTo(GameObject target, Hashtable args) { Launch(target, args, "value", "to"); }
    public static void MoveTo(GameObject target, Hashtable args) { Launch(target, args, "move", "to"); }
    public static void ScaleTo(GameObject target, Hashtable args) { Launch(target, args, "scale", "to"); }
    public static void ShakePosition(GameObject target, Hashtable args) { Launch(target, args, "shake", "position"); }
    public static void ShakeScale(GameObject target, Hashtable args) { Launch(target, args, "shake", "scale"); }

    // Puts the object at the given place now and moves it back to where it was.
    public static void MoveFrom(GameObject target, Hashtable args)
    {
        args = Clean(args);
        Transform tr = target.transform;
        bool isLocal = args["islocal"] is bool l && l;
        Vector3 now = isLocal ? tr.localPosition : tr.position;
        Vector3 from = Target(args, "position", now);
        if (isLocal)
        {
            tr.localPosition = from;
        }
        else
        {
            tr.position = from;
        }
        args["position"] = now;
        Launch(target, args, "move", "to");
    }

    public static void Stop()
    {
        foreach (iTween t in all.ToArray())
        {
            if (t != null)
            {
                t.Dispose();
            }
        }
        all.Clear();
    }

    // With a type ("value", "move", "scale", "shake"), only the tweens of that kind.
    public static void Stop(GameObject target, string type = null)
    {
        foreach (iTween t in target.GetComponents<iTween>())
        {
            if (!t.done && (type == null || t.type == type))
            {
                t.Dispose();
            }
        }
    }

    public static void StopByName(string name)
    {
        foreach (iTween t in all.ToArray())
        {
            if (t != null && (t.args["name"] as string) == name)
            {
                t.Dispose();
            }
        }
    }

    // Keys to lower case and whole or double numbers to float, as iTween does.
    static Hashtable Clean(Hashtable args)
    {
        var h = new Hashtable();
        foreach (DictionaryEntry e in args)
        {
            h[e.Key.ToString().ToLower()] = e.Value is int || e.Value is double ? System.Convert.ToSingle(e.Value) : e.Value;
        }
        return h;
    }

    static float Get(Hashtable args, string key, float fallback)
    {
        return args.Contains(key) ? (float)args[key] : fallback;
    }

    static Vector3 Target(Hashtable args, string key, Vector3 current)
    {
        if (args[key] is Vector3 v)
        {
            return v;
        }
        return new Vector3(Get(args, "x", current.x), Get(args, "y", current.y), Get(args, "z", current.z));
    }

    static void Launch(GameObject target, Hashtable args, string type, string method)
    {
        all.RemoveAll(t => t == null);
        args = Clean(args);
        iTween tw = target.AddComponent<iTween>();
        tw.args = args;
        tw.type = type;
        tw.method = method;
        // A "speed" argument is ignored in this stub, so the duration comes only from "time".
        // iTween uses speed in place of time when it is given.
        tw.time = Get(args, "time", 1f);
        tw.wait = Get(args, "delay", 0f);
        tw.local = args["islocal"] is bool l && l;
        tw.ease = args["easetype"] is EaseType e ? e : EaseType.easeOutExpo;
        tw.loop = args["looptype"] is LoopType lt ? lt : LoopType.none;
        all.Add(tw);
    }

    void Update()
    {
        if (done)
        {
            return;
        }
        if (wait > 0)
        {
            wait -= Time.deltaTime;
            if (wait > 0)
            {
                return;
            }
        }
        if (!started)
        {
            started = true;
            if (Conflict())
            {
                return;
            }
            Generate();
        }
        running = true;
        run += Time.deltaTime;
        float p = time > 0 ? Mathf.Clamp01(run / time) : 1f;
        Apply(reverse ? 1 - p : p);
        if (p < 1)
        {
            return;
        }
        running = false;
        if (loop == LoopType.none)
        {
            Dispose();
        }
        else
        {
            reverse = loop == LoopType.pingPong && !reverse;
            run = 0;
            wait = Get(args, "delay", 0f);
        }
        Send("oncomplete", args["oncompleteparams"]);
    }

    // A new move, scale or shake replaces a running one of the same kind on the object, unless
    // both have the very same arguments; then the new one is dropped. Value tweens never conflict.
    bool Conflict()
    {
        foreach (iTween o in GetComponents<iTween>())
        {
            if (o.done)
            {
                continue;
            }
            if (o.type == "value")
            {
                return false;
            }
            if (o == this || !o.running || o.type != type)
            {
                continue;
            }
            if (o.method != method)
            {
                return false;
            }
            bool same = o.args.Count == args.Count;
            foreach (DictionaryEntry e in args)
            {
                same &= o.args.Contains(e.Key) && Equals(o.args[e.Key], e.Value);
            }
            if (same)
            {
                Dispose();
                return true;
            }
            o.Dispose();
        }
        return false;
    }

    void Generate()
    {
        Transform tr = transform;
        Vector3 pos = local ? tr.localPosition : tr.position;
        switch (type)
        {
            case "value":
                from = Parts(args["from"]);
                to = Parts(args["to"]);
                break;
            case "move":
                a = pos;
                b = Target(args, "position", pos);
                break;
            case "scale":
                a = tr.localScale;
                b = Target(args, "scale", a);
                break;
            default:
                a = method == "scale" ? tr.localScale : pos;
                b = Target(args, "amount", Vector3.zero);
                break;
        }
    }

    static float[] Parts(object v)
    {
        return v is Color c ? new[] { c.r, c.g, c.b, c.a } : new[] { (float)v };
    }

    void Apply(float p)
    {
        Transform tr = transform;
        float e = Ease(ease, p);
        Vector3 v = a + (b - a) * e;
        switch (type)
        {
            case "value":
                var f = new float[from.Length];
                for (int i = 0; i < f.Length; i++)
                {
                    f[i] = from[i] + (to[i] - from[i]) * e;
                }
                Send("onupdate", f.Length == 4 ? new Color(f[0], f[1], f[2], f[3]) : (object)f[0]);
                return;
            case "scale":
                tr.localScale = v;
                break;
            case "shake":
                // Random offsets that shrink to nothing, so the object ends where it started.
                float k = 1 - p;
                v = a + new Vector3(Random.Range(-b.x * k, b.x * k), Random.Range(-b.y * k, b.y * k), Random.Range(-b.z * k, b.z * k));
                if (method == "scale")
                {
                    tr.localScale = v;
                    break;
                }
                goto default;
            default:
                if (local)
                {
                    tr.localPosition = v;
                }
                else
                {
                    tr.position = v;
                }
                break;
        }
        Send("onupdate", null);
    }

    static float Ease(EaseType type, float p)
    {
        switch (type)
        {
            case EaseType.linear:
                return p;
            case EaseType.easeInOutCubic:
                return p < 0.5f ? 4 * p * p * p : 1 - (float)System.Math.Pow(2 - 2 * p, 3) / 2;
            default:
                return p >= 1 ? 1 : 1 - (float)System.Math.Pow(2, -10 * p);
        }
    }

    // Sends the message named by args[key] to args[key + "target"] or to this object.
    void Send(string key, object arg)
    {
        if (args[key] is string message)
        {
            GameObject receiver = args[key + "target"] as GameObject ?? gameObject;
            receiver.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
        }
    }

    void Dispose()
    {
        done = true;
        all.Remove(this);
        Destroy(this);
    }
}
