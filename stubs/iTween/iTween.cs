// Stand-in for the iTween tween plug-in (iTween): move, scale, rotate and value tweens over game time.
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// One running tween: a component on the tweened object, stepped by its Update (or FixedUpdate with
/// "usefixedupdate"). Its state is not serialized, so a clone of a tweening object starts without the
/// tween (the empty copy removes itself).
/// </summary>
public class iTween : MonoBehaviour
{
    public enum EaseType
    {
        linear,
        easeInCubic,
        easeOutCubic,
        easeInOutSine,
        easeInBack,
        easeOutBack,
        easeOutExpo
    }

    public enum LoopType
    {
        none,
        pingPong
    }

    private enum Kind
    {
        Move,
        Scale,
        Rotate,
        Value
    }

    [NonSerialized] private Kind _kind;
    [NonSerialized] private Hashtable _args;
    [NonSerialized] private EaseType _ease;
    [NonSerialized] private LoopType _loop;
    [NonSerialized] private bool _fixed, _realtime, _local, _begun, _reverse;
    [NonSerialized] private float _time, _delay, _elapsed;
    [NonSerialized] private Vector3 _start, _end;

    /// <summary>The arguments as name/value pairs; names are matched ignoring case ("easeType").</summary>
    public static Hashtable Hash(params object[] args)
    {
        Hashtable table = new Hashtable(args.Length / 2, StringComparer.OrdinalIgnoreCase);
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            table[args[i]] = args[i + 1];
        }
        return table;
    }

    /// <summary>The plug-in primes an object here; the stand-in's first tween needs no set-up.</summary>
    public static void Init(GameObject target)
    {
    }

    public static void MoveTo(GameObject target, Hashtable args) { Launch(target, args, Kind.Move, false); }
    public static void MoveFrom(GameObject target, Hashtable args) { Launch(target, args, Kind.Move, true); }
    public static void ScaleTo(GameObject target, Hashtable args) { Launch(target, args, Kind.Scale, false); }
    public static void ScaleTo(GameObject target, Vector3 scale, float time) { ScaleTo(target, Hash("scale", scale, "time", time)); }
    public static void ScaleFrom(GameObject target, Hashtable args) { Launch(target, args, Kind.Scale, true); }
    public static void RotateTo(GameObject target, Hashtable args) { Launch(target, args, Kind.Rotate, false); }
    public static void ValueTo(GameObject target, Hashtable args) { Launch(target, args, Kind.Value, false); }

    /// <summary>Stops and removes every tween on the object (not on its children).</summary>
    public static void Stop(GameObject target)
    {
        foreach (iTween tween in target.GetComponents<iTween>())
        {
            DestroyImmediate(tween);
        }
    }

    private static void Launch(GameObject target, Hashtable args, Kind kind, bool from)
    {
        // A new move, scale or rotation replaces the one of its kind running on the object; value tweens
        // only call back, so they run side by side.
        if (kind != Kind.Value)
        {
            foreach (iTween old in target.GetComponents<iTween>())
            {
                if (old._kind == kind)
                {
                    DestroyImmediate(old);
                }
            }
        }
        iTween tween = target.AddComponent<iTween>();
        tween._kind = kind;
        tween._args = args;
        tween._time = Float(args, "time", 1f);
        tween._delay = Float(args, "delay", 0f);
        tween._ease = args["easetype"] is EaseType ease ? ease : EaseType.easeOutExpo;
        tween._loop = args["looptype"] is LoopType loop ? loop : LoopType.none;
        tween._fixed = args["usefixedupdate"] is bool f && f;
        tween._realtime = args["ignoretimescale"] is bool r && r;
        tween._local = args["islocal"] is bool l && l;
        if (from)
        {
            // The object jumps to the given value now and tweens back to where it was.
            Vector3 current = tween.Read();
            tween.Begin(tween.Target(current), current);
            tween.Write(tween._start);
        }
    }

    private void Update()
    {
        if (_args == null)
        {
            DestroyImmediate(this);
        }
        else if (!_fixed)
        {
            Step(_realtime ? Time.unscaledDeltaTime : Time.deltaTime);
        }
    }

    private void FixedUpdate()
    {
        if (_args != null && _fixed)
        {
            Step(Time.fixedDeltaTime);
        }
    }

    private void Step(float dt)
    {
        _elapsed += dt;
        if (_elapsed + 1e-5f < _delay)
        {
            return;
        }
        if (!_begun)
        {
            Vector3 current = Read();
            Begin(current, Target(current));
        }
        float t = _time > 0f ? Math.Min(1f, (_elapsed - _delay + 1e-5f) / _time) : 1f;
        Vector3 value = _start + (_end - _start) * Ease(_ease, _reverse ? 1f - t : t);
        Write(value);
        Send("onupdate", _kind == Kind.Value ? (object)value.x : null);
        if (t < 1f || !this)
        {
            return;
        }
        if (_loop == LoopType.pingPong)
        {
            _reverse = !_reverse;
            _elapsed -= _time;
            return;
        }
        Send("oncomplete", null);
        DestroyImmediate(this);
    }

    private void Begin(Vector3 start, Vector3 end)
    {
        _begun = true;
        _start = start;
        _end = end;
        if (_kind == Kind.Rotate)
        {
            // Each angle turns the short way round.
            _end = start + new Vector3(Turn(end.x - start.x), Turn(end.y - start.y), Turn(end.z - start.z));
        }
        if (_args["speed"] != null)
        {
            _time = Vector3.Distance(_start, _end) / Float(_args, "speed", 1f);
        }
    }

    private static float Turn(float degrees)
    {
        degrees %= 360f;
        return degrees > 180f ? degrees - 360f : degrees <= -180f ? degrees + 360f : degrees;
    }

    private Vector3 Read()
    {
        switch (_kind)
        {
            case Kind.Move:
                return _local ? transform.localPosition : transform.position;
            case Kind.Scale:
                return transform.localScale;
            case Kind.Rotate:
                return _local ? transform.localEulerAngles : transform.eulerAngles;
            default:
                return new Vector3(Float(_args, "from", 0f), 0f, 0f);
        }
    }

    // The end value: the whole vector given, else the current one with the axes given.
    private Vector3 Target(Vector3 current)
    {
        if (_kind == Kind.Value)
        {
            return new Vector3(Float(_args, "to", 0f), 0f, 0f);
        }
        object whole = _args[_kind == Kind.Move ? "position" : _kind == Kind.Scale ? "scale" : "rotation"];
        Vector3 v = whole is Vector3 given ? given : current;
        return new Vector3(Float(_args, "x", v.x), Float(_args, "y", v.y), Float(_args, "z", v.z));
    }

    private void Write(Vector3 v)
    {
        switch (_kind)
        {
            case Kind.Move:
                if (_local)
                {
                    transform.localPosition = v;
                }
                else
                {
                    transform.position = v;
                }
                break;
            case Kind.Scale:
                transform.localScale = v;
                break;
            case Kind.Rotate:
                if (_local)
                {
                    transform.localEulerAngles = v;
                }
                else
                {
                    transform.eulerAngles = v;
                }
                break;
        }
    }

    // Calls the method named by "onupdate"/"oncomplete" on its "...target" object (default: this one).
    private void Send(string key, object value)
    {
        string method = _args[key] as string;
        if (method != null)
        {
            GameObject target = _args[key + "target"] as GameObject ?? gameObject;
            target.SendMessage(method, value, SendMessageOptions.DontRequireReceiver);
        }
    }

    private static float Float(Hashtable args, string key, float fallback)
    {
        return args[key] == null ? fallback : Convert.ToSingle(args[key]);
    }

    // The eased fraction of the way at time fraction t (0 to 1).
    private static float Ease(EaseType ease, float t)
    {
        const float BACK = 1.70158f;
        float u = t - 1f;
        switch (ease)
        {
            case EaseType.easeInCubic:
                return t * t * t;
            case EaseType.easeOutCubic:
                return u * u * u + 1f;
            case EaseType.easeInOutSine:
                return (1f - (float)Math.Cos(Math.PI * t)) / 2f;
            case EaseType.easeInBack:
                return t * t * ((BACK + 1f) * t - BACK);
            case EaseType.easeOutBack:
                return u * u * ((BACK + 1f) * u + BACK) + 1f;
            case EaseType.easeOutExpo:
                return t >= 1f ? 1f : 1f - (float)Math.Pow(2, -10 * t);
            default:
                return t;
        }
    }
}
