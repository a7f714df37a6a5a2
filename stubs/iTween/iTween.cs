// Stand-in for iTween (Bob Berkebile / Pixelplacement): each tween is an iTween component on its target that runs over "delay" + "time" (Time.deltaTime), moves linearly (easing is not rebuilt) and sends "onstart"/"onupdate"/"oncomplete" by SendMessage.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class iTween : MonoBehaviour
{
    static List<iTween> tweens = new List<iTween>();

    Hashtable tweenArguments;
    string type;
    float delay;
    float time;
    float elapsed;
    bool started;
    bool stopped;
    Vector3 from;
    Vector3 to;
    float fromValue;
    float toValue;

    public static Hashtable Hash(params object[] args)
    {
        Hashtable hashTable = new Hashtable(args.Length / 2);
        // An odd trailing argument is dropped here, while iTween logs an error and returns null.
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            hashTable.Add(args[i], args[i + 1]);
        }
        return hashTable;
    }

    public static void MoveTo(GameObject target, Hashtable args)
    {
        Launch(target, args, "move");
    }

    public static void ScaleTo(GameObject target, Hashtable args)
    {
        Launch(target, args, "scale");
    }

    public static void ValueTo(GameObject target, Hashtable args)
    {
        Launch(target, args, "value");
    }

    /// <summary>
    /// Stops every tween on the target; no callback is sent.
    /// </summary>
    public static void Stop(GameObject target)
    {
        foreach (iTween tween in tweens.ToArray())
        {
            if (tween.gameObject == target)
            {
                tween.Dispose();
            }
        }
    }

    static void Launch(GameObject target, Hashtable args, string type)
    {
        args = CleanArgs(args);

        // As in iTween, a new tween replaces one of the same type already on the target.
        foreach (iTween tween in tweens.ToArray())
        {
            if (tween.gameObject == target && tween.type == type)
            {
                tween.Dispose();
            }
        }

        iTween added = target.AddComponent<iTween>();
        added.tweenArguments = args;
        added.type = type;
        added.delay = args.Contains("delay") ? (float)args["delay"] : 0f;
        added.time = args.Contains("time") ? (float)args["time"] : 1f;
        tweens.Add(added);
    }

    // As iTween does: ints and doubles become floats, keys become lower case.
    static Hashtable CleanArgs(Hashtable args)
    {
        Hashtable cleaned = new Hashtable(args.Count);
        foreach (DictionaryEntry item in args)
        {
            object value = item.Value;
            if (value is int)
            {
                value = (float)(int)value;
            }
            else if (value is double)
            {
                value = (float)(double)value;
            }
            cleaned[item.Key.ToString().ToLower()] = value;
        }
        return cleaned;
    }

    void Update()
    {
        if (stopped)
        {
            return;
        }

        elapsed += Time.deltaTime;
        if (!started)
        {
            if (elapsed < delay)
            {
                return;
            }
            elapsed -= delay;
            TweenStart();
        }

        if (elapsed >= time)
        {
            TweenComplete();
        }
        else
        {
            Apply(elapsed / time);
            // Only value tweens send "onupdate" here, while iTween sends it every frame for move
            // and scale too.
            if (type == "value")
            {
                CallBack("onupdate");
            }
        }
    }

    void TweenStart()
    {
        started = true;
        if (type == "move")
        {
            from = transform.position;
            to = Target(from);
        }
        else if (type == "scale")
        {
            from = transform.localScale;
            to = Target(from);
        }
        else
        {
            fromValue = (float)tweenArguments["from"];
            toValue = (float)tweenArguments["to"];
        }
        CallBack("onstart");
    }

    void TweenComplete()
    {
        Apply(1f);
        if (type == "value")
        {
            CallBack("onupdate");
        }
        Dispose();
        CallBack("oncomplete");
    }

    // The end value: axes named in the arguments are set, the others keep their value.
    Vector3 Target(Vector3 current)
    {
        // Only "x", "y" and "z" are read, so iTween's "position", "islocal" and "speed" arguments
        // have no effect in this stub.
        Vector3 target = current;
        if (tweenArguments.Contains("x"))
        {
            target.x = (float)tweenArguments["x"];
        }
        if (tweenArguments.Contains("y"))
        {
            target.y = (float)tweenArguments["y"];
        }
        if (tweenArguments.Contains("z"))
        {
            target.z = (float)tweenArguments["z"];
        }
        return target;
    }

    void Apply(float percentage)
    {
        if (type == "move")
        {
            transform.position = from + (to - from) * percentage;
        }
        else if (type == "scale")
        {
            transform.localScale = from + (to - from) * percentage;
        }
        else
        {
            tweenArguments["onupdateparams"] = fromValue + (toValue - fromValue) * percentage;
        }
    }

    void CallBack(string callbackType)
    {
        if (!tweenArguments.Contains(callbackType))
        {
            return;
        }

        GameObject target = tweenArguments.Contains(callbackType + "target") ? (GameObject)tweenArguments[callbackType + "target"] : gameObject;
        string method = (string)tweenArguments[callbackType];
        if (tweenArguments.Contains(callbackType + "params"))
        {
            target.SendMessage(method, tweenArguments[callbackType + "params"], SendMessageOptions.DontRequireReceiver);
        }
        else
        {
            target.SendMessage(method, SendMessageOptions.DontRequireReceiver);
        }
    }

    void OnDestroy()
    {
        tweens.Remove(this);
    }

    void Dispose()
    {
        stopped = true;
        tweens.Remove(this);
        Destroy(this);
    }
}
