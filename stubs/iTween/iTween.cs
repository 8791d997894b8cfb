// Small working replacement of iTween: each tween is an iTween component that its Update drives (linear easing).
using System;
using System.Collections;
using System.Globalization;
using UnityEngine;

public class iTween : MonoBehaviour
{
    // Ease names are accepted; every tween runs linearly.
    public enum EaseType
    {
        easeOutExpo,
        easeInOutSine,
        easeInBounce,
        easeInElastic,
        easeOutElastic,
        easeInOutElastic,
        linear
    }

    /// <summary>
    /// LoopType lacks iTween's loop member, which restarts a tween from its start each cycle; only
    /// none and pingPong exist here, so a tween either ends once or runs back and forth.
    /// </summary>
    public enum LoopType
    {
        none,
        pingPong
    }

    // "move", "scale", "rotate" or "audio".
    public string type;
    // "to" or "add".
    public string method;
    public bool isRunning;

    Hashtable tweenArguments;
    float time = 1f;
    float delay;
    float delayLeft;
    float runningTime;
    float percentage;
    bool useRealTime;
    bool isLocal;
    bool reverse;
    bool loop;
    bool disposed;
    LoopType loopType = LoopType.none;

    // Values from and to; for "add" tweens the amount, applied as deltas since lastApplied.
    Vector3 fromVector;
    Vector3 toVector;
    Vector3 lastApplied;
    Vector3[] path;
    AudioSource audioSource;
    float fromVolume, toVolume, fromPitch, toPitch;

    public static Hashtable Hash(params object[] args)
    {
        Hashtable hashTable = new Hashtable(args.Length / 2);
        if (args.Length % 2 != 0)
        {
            Debug.LogError("Tween Error: Hash requires an even number of arguments!");
            return null;
        }
        for (int i = 0; i < args.Length - 1; i += 2)
        {
            hashTable[args[i]] = args[i + 1];
        }
        return hashTable;
    }

    public static void MoveTo(GameObject target, Vector3 position, float time)
    {
        MoveTo(target, Hash("position", position, "time", time));
    }

    public static void MoveTo(GameObject target, Hashtable args)
    {
        args = CleanArgs(args);
        args["type"] = "move";
        args["method"] = "to";
        Launch(target, args);
    }

    // Puts the object at the given place (or the first node of "path") now and moves it back to
    // where it was.
    public static void MoveFrom(GameObject target, Hashtable args)
    {
        args = CleanArgs(args);
        bool local = args.Contains("islocal") && (bool)args["islocal"];
        Vector3 current = local ? target.transform.localPosition : target.transform.position;
        if (args.Contains("path"))
        {
            Vector3[] supplied = PathNodes(args["path"]);
            if (supplied.Length > 0)
            {
                Vector3[] fromPath = supplied;
                if (supplied[supplied.Length - 1] != current)
                {
                    fromPath = new Vector3[supplied.Length + 1];
                    Array.Copy(supplied, fromPath, supplied.Length);
                    fromPath[fromPath.Length - 1] = current;
                }
                SetPosition(target.transform, fromPath[0], local);
                args["path"] = fromPath;
            }
        }
        else
        {
            Vector3 fromPosition = current;
            if (args.Contains("position"))
            {
                fromPosition = ToVector(args["position"], false);
            }
            else
            {
                if (args.Contains("x")) fromPosition.x = ToFloat(args["x"]);
                if (args.Contains("y")) fromPosition.y = ToFloat(args["y"]);
                if (args.Contains("z")) fromPosition.z = ToFloat(args["z"]);
            }
            SetPosition(target.transform, fromPosition, local);
            args["position"] = current;
        }
        args["type"] = "move";
        args["method"] = "to";
        Launch(target, args);
    }

    public static void MoveAdd(GameObject target, Vector3 amount, float time)
    {
        MoveAdd(target, Hash("amount", amount, "time", time));
    }

    public static void MoveAdd(GameObject target, Hashtable args)
    {
        args = CleanArgs(args);
        args["type"] = "move";
        args["method"] = "add";
        Launch(target, args);
    }

    public static void ScaleTo(GameObject target, Vector3 scale, float time)
    {
        ScaleTo(target, Hash("scale", scale, "time", time));
    }

    public static void ScaleTo(GameObject target, Hashtable args)
    {
        args = CleanArgs(args);
        args["type"] = "scale";
        args["method"] = "to";
        Launch(target, args);
    }

    public static void RotateAdd(GameObject target, Vector3 amount, float time)
    {
        Hashtable args = CleanArgs(Hash("amount", amount, "time", time));
        args["type"] = "rotate";
        args["method"] = "add";
        Launch(target, args);
    }

    // Fades the volume and pitch of the object's AudioSource.
    public static void AudioTo(GameObject target, float volume, float pitch, float time)
    {
        Hashtable args = CleanArgs(Hash("volume", volume, "pitch", pitch, "time", time));
        args["type"] = "audio";
        args["method"] = "to";
        Launch(target, args);
    }

    // Stops and removes every tween on the object.
    public static void Stop(GameObject target)
    {
        if (target == null)
        {
            return;
        }
        foreach (iTween item in target.GetComponents<iTween>())
        {
            item.Dispose();
        }
    }

    static void Launch(GameObject target, Hashtable args)
    {
        if (target == null)
        {
            return;
        }
        iTween tween = target.AddComponent<iTween>();
        tween.Setup(args);
    }

    // Numbers become floats and keys lower case, as iTween does.
    static Hashtable CleanArgs(Hashtable args)
    {
        Hashtable clean = new Hashtable(args == null ? 0 : args.Count);
        if (args == null)
        {
            return clean;
        }
        foreach (DictionaryEntry item in args)
        {
            object value = item.Value;
            if (value is int || value is double || value is long || value is short || value is decimal)
            {
                value = ToFloat(value);
            }
            clean[item.Key.ToString().ToLowerInvariant()] = value;
        }
        return clean;
    }

    static float ToFloat(object value)
    {
        return Convert.ToSingle(value, CultureInfo.InvariantCulture);
    }

    static Vector3 ToVector(object value, bool localScale)
    {
        Transform t = value as Transform;
        if (t != null)
        {
            return localScale ? t.localScale : t.position;
        }
        return (Vector3)value;
    }

    static Vector3[] PathNodes(object value)
    {
        Vector3[] vectors = value as Vector3[];
        if (vectors != null)
        {
            return (Vector3[])vectors.Clone();
        }
        Transform[] transforms = value as Transform[];
        if (transforms != null)
        {
            Vector3[] nodes = new Vector3[transforms.Length];
            for (int i = 0; i < transforms.Length; i++)
            {
                nodes[i] = transforms[i].position;
            }
            return nodes;
        }
        return new Vector3[0];
    }

    static void SetPosition(Transform t, Vector3 position, bool local)
    {
        if (local)
        {
            t.localPosition = position;
        }
        else
        {
            t.position = position;
        }
    }

    void Setup(Hashtable args)
    {
        tweenArguments = args;
        type = (string)args["type"];
        method = (string)args["method"];
        // A "speed" argument is never read here, so a tween always lasts "time" seconds, or one
        // second if that is absent. iTween instead works out the duration from the speed when a
        // speed is given.
        time = args.Contains("time") ? ToFloat(args["time"]) : 1f;
        delay = args.Contains("delay") ? ToFloat(args["delay"]) : 0f;
        delayLeft = delay;
        useRealTime = args.Contains("ignoretimescale") && (bool)args["ignoretimescale"];
        isLocal = args.Contains("islocal") && (bool)args["islocal"];
        if (args.Contains("looptype"))
        {
            loopType = (LoopType)args["looptype"];
        }
    }

    void Update()
    {
        if (disposed)
        {
            return;
        }
        float dt = useRealTime ? Time.unscaledDeltaTime : Time.deltaTime;
        if (!isRunning)
        {
            delayLeft -= dt;
            if (delayLeft > 1e-5f)
            {
                return;
            }
            // The part of this frame left after the delay counts towards the tween.
            dt = Math.Max(0f, -delayLeft);
            TweenStart();
            if (disposed)
            {
                return;
            }
        }
        runningTime += dt;
        if (runningTime >= time - 1e-5f)
        {
            TweenComplete();
            return;
        }
        percentage = runningTime / time;
        if (reverse)
        {
            percentage = 1f - percentage;
        }
        Apply();
        CallBack("onupdate");
    }

    void TweenStart()
    {
        CallBack("onstart");
        if (!loop)
        {
            ConflictCheck();
            if (disposed)
            {
                return;
            }
            GenerateTargets();
            if (disposed)
            {
                return;
            }
        }
        isRunning = true;
    }

    void TweenComplete()
    {
        float excess = Math.Max(0f, runningTime - time);
        percentage = reverse ? 0f : 1f;
        Apply();
        if (loopType == LoopType.none)
        {
            Dispose();
        }
        else
        {
            TweenLoop(excess);
        }
        CallBack("oncomplete");
    }

    void TweenLoop(float excess)
    {
        // pingPong: back the other way.
        reverse = !reverse;
        runningTime = 0f;
        loop = true;
        if (delay > 0f)
        {
            isRunning = false;
            delayLeft = delay - excess;
        }
        else
        {
            runningTime = excess;
        }
    }

    // A new tween of the same kind replaces a running one, unless both were asked for with the
    // same arguments: then the new one goes.
    void ConflictCheck()
    {
        foreach (iTween item in GetComponents<iTween>())
        {
            if (item == this || item.disposed || !item.isRunning || item.type != type)
            {
                continue;
            }
            if (item.method != method)
            {
                return;
            }
            if (item.tweenArguments.Count != tweenArguments.Count)
            {
                item.Dispose();
                return;
            }
            foreach (DictionaryEntry entry in tweenArguments)
            {
                if (!item.tweenArguments.Contains(entry.Key) || !Equals(item.tweenArguments[entry.Key], entry.Value))
                {
                    item.Dispose();
                    return;
                }
            }
            Dispose();
            return;
        }
    }

    void GenerateTargets()
    {
        Hashtable args = tweenArguments;
        lastApplied = Vector3.zero;
        switch (type + method)
        {
            case "moveto":
                fromVector = isLocal ? transform.localPosition : transform.position;
                if (args.Contains("path"))
                {
                    Vector3[] nodes = PathNodes(args["path"]);
                    if (nodes.Length > 0 && nodes[0] != fromVector && !(args.Contains("movetopath") && !(bool)args["movetopath"]))
                    {
                        Vector3[] withStart = new Vector3[nodes.Length + 1];
                        withStart[0] = fromVector;
                        Array.Copy(nodes, 0, withStart, 1, nodes.Length);
                        nodes = withStart;
                    }
                    path = nodes.Length > 0 ? nodes : new Vector3[] { fromVector };
                }
                else
                {
                    toVector = fromVector;
                    if (args.Contains("position"))
                    {
                        toVector = ToVector(args["position"], false);
                    }
                    else
                    {
                        if (args.Contains("x")) toVector.x = ToFloat(args["x"]);
                        if (args.Contains("y")) toVector.y = ToFloat(args["y"]);
                        if (args.Contains("z")) toVector.z = ToFloat(args["z"]);
                    }
                }
                break;
            case "moveadd":
            case "rotateadd":
                fromVector = Vector3.zero;
                toVector = Vector3.zero;
                if (args.Contains("amount"))
                {
                    toVector = (Vector3)args["amount"];
                }
                else
                {
                    if (args.Contains("x")) toVector.x = ToFloat(args["x"]);
                    if (args.Contains("y")) toVector.y = ToFloat(args["y"]);
                    if (args.Contains("z")) toVector.z = ToFloat(args["z"]);
                }
                break;
            case "scaleto":
                fromVector = transform.localScale;
                toVector = fromVector;
                if (args.Contains("scale"))
                {
                    toVector = ToVector(args["scale"], true);
                }
                else
                {
                    if (args.Contains("x")) toVector.x = ToFloat(args["x"]);
                    if (args.Contains("y")) toVector.y = ToFloat(args["y"]);
                    if (args.Contains("z")) toVector.z = ToFloat(args["z"]);
                }
                break;
            case "audioto":
                audioSource = args.Contains("audiosource") ? args["audiosource"] as AudioSource : GetComponent<AudioSource>();
                if (audioSource == null)
                {
                    Debug.LogError("iTween Error: AudioTo requires an AudioSource.");
                    Dispose();
                    return;
                }
                fromVolume = audioSource.volume;
                fromPitch = audioSource.pitch;
                toVolume = args.Contains("volume") ? ToFloat(args["volume"]) : fromVolume;
                toPitch = args.Contains("pitch") ? ToFloat(args["pitch"]) : fromPitch;
                break;
        }
    }

    void Apply()
    {
        float p = percentage;
        switch (type + method)
        {
            case "moveto":
                if (path != null)
                {
                    // Consecutive path nodes are joined by straight lines here. iTween instead
                    // moves along a Catmull-Rom curve through them and can turn the object to face
                    // along the path ("orienttopath"), which this stub never reads.
                    SetPosition(transform, PointOnPath(p), isLocal);
                }
                else
                {
                    SetPosition(transform, Vector3.Lerp(fromVector, toVector, p), isLocal);
                }
                break;
            case "moveadd":
            {
                Vector3 value = Vector3.Lerp(fromVector, toVector, p);
                // Any "space" argument is ignored here, so Translate and Rotate always use the
                // object's own axes. iTween's MoveAdd and RotateAdd read "space", which defaults
                // to the object's own space, and can use world axes instead.
                transform.Translate(value - lastApplied);
                lastApplied = value;
                break;
            }
            case "rotateadd":
            {
                Vector3 value = Vector3.Lerp(fromVector, toVector, p);
                transform.Rotate(value - lastApplied);
                lastApplied = value;
                break;
            }
            case "scaleto":
                transform.localScale = Vector3.Lerp(fromVector, toVector, p);
                break;
            case "audioto":
                if (audioSource != null)
                {
                    audioSource.volume = fromVolume + (toVolume - fromVolume) * p;
                    audioSource.pitch = fromPitch + (toPitch - fromPitch) * p;
                }
                break;
        }
    }

    // Piecewise-linear along the nodes, each stretch taking the same share of the time.
    Vector3 PointOnPath(float p)
    {
        int sections = path.Length - 1;
        if (sections <= 0)
        {
            return path[0];
        }
        float f = Mathf.Clamp01(p) * sections;
        int i = Math.Min((int)f, sections - 1);
        return Vector3.Lerp(path[i], path[i + 1], f - i);
    }

    void CallBack(string callbackType)
    {
        if (!tweenArguments.Contains(callbackType))
        {
            return;
        }
        GameObject target = tweenArguments.Contains(callbackType + "target") ? tweenArguments[callbackType + "target"] as GameObject : gameObject;
        if (target == null)
        {
            return;
        }
        string message = tweenArguments[callbackType] as string;
        if (message == null)
        {
            Debug.LogError("iTween Error: Callback method references must be passed as a String!");
            Dispose();
            return;
        }
        object parameter = tweenArguments[callbackType + "params"];
        if (parameter == null)
        {
            target.SendMessage(message, SendMessageOptions.DontRequireReceiver);
        }
        else
        {
            target.SendMessage(message, parameter, SendMessageOptions.DontRequireReceiver);
        }
    }

    void Dispose()
    {
        disposed = true;
        isRunning = false;
        Destroy(this);
    }
}
