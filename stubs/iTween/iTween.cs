// Stand-in for iTween: a component that tweens its object (move, rotate, fade) over time with iTween's ease types, then sends its oncomplete message.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    public enum EaseType
    {
        easeInCubic,
        easeOutCubic,
        easeOutExpo,
        linear
    }

    private string Type;
    private Hashtable Args;
    private float Duration;
    private EaseType Ease;
    private float Elapsed;
    private bool Running;
    private Vector3 From;
    private Vector3 To;
    private float Delay;
    private float Done;
    private Renderer[] Faded = new Renderer[0];

    /// <summary>Pairs of key and value; keys are read regardless of case.</summary>
    public static Hashtable Hash(params object[] args)
    {
        Hashtable hash = new Hashtable(args.Length / 2);
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            hash[args[i]] = args[i + 1];
        }
        return hash;
    }

    /// <summary>Moves the object's position to the given "x", "y" and "z".</summary>
    public static void MoveTo(GameObject target, Hashtable args) => Launch(target, "move", args);

    /// <summary>Turns the object by the given "x", "y" and "z" degrees about its own axes; "looptype" "loop" turns it again
    /// and again.</summary>
    public static void RotateAdd(GameObject target, Hashtable args) => Launch(target, "rotateadd", args);

    /// <summary>Fades the colour of the renderers of the object and its children to the given "alpha".</summary>
    public static void FadeTo(GameObject target, Hashtable args) => Launch(target, "fade", args);

    /// <summary>Stops every tween launched with this "name".</summary>
    public static void StopByName(string name)
    {
        foreach (iTween tween in FindObjectsOfType<iTween>())
        {
            if (name.Equals(tween.Args["name"])) Destroy(tween);
        }
    }

    private static void Launch(GameObject target, string type, Hashtable args)
    {
        // A new tween of a kind stops the one of that kind already running on the object.
        foreach (iTween running in target.GetComponents<iTween>())
        {
            if (running.Type == type) Destroy(running);
        }
        iTween tween = target.AddComponent<iTween>();
        tween.Type = type;
        tween.Args = new Hashtable(args.Count);
        foreach (DictionaryEntry entry in args) tween.Args[entry.Key.ToString().ToLowerInvariant()] = entry.Value;
        tween.Duration = tween.Args.Contains("time") ? Convert.ToSingle(tween.Args["time"]) : 1f;
        object ease = tween.Args.Contains("easetype") ? tween.Args["easetype"] : EaseType.easeOutExpo;
        tween.Ease = ease is string easeName ? (EaseType)Enum.Parse(typeof(EaseType), easeName, true) : (EaseType)ease;
        tween.Delay = tween.Args.Contains("delay") ? Convert.ToSingle(tween.Args["delay"]) : 0f;
    }

    private void Begin()
    {
        switch (Type)
        {
            case "move":
                From = transform.position;
                To = From;
                break;
            case "rotateadd":
                From = To = Vector3.zero;
                break;
            case "fade":
                Faded = GetComponentsInChildren<Renderer>(true);
                From = new Vector3(Faded.Length > 0 ? Faded[0].material.color.a : 1f, 0f, 0f);
                To = new Vector3(Convert.ToSingle(Args["alpha"]), 0f, 0f);
                break;
        }
        if (Args.Contains("x")) To.x = Convert.ToSingle(Args["x"]);
        if (Args.Contains("y")) To.y = Convert.ToSingle(Args["y"]);
        if (Args.Contains("z")) To.z = Convert.ToSingle(Args["z"]);
        Running = true;
    }

    private void Update()
    {
        if (Delay > 0f)
        {
            Delay -= Time.deltaTime;
            return;
        }
        if (!Running) Begin();
        Elapsed += Time.deltaTime;
        float percentage = Duration > 0f ? Mathf.Clamp01(Elapsed / Duration) : 1f;
        float eased = Evaluate(Ease, percentage);
        switch (Type)
        {
            case "move":
                transform.position = Vector3.LerpUnclamped(From, To, eased);
                break;
            case "rotateadd":
                transform.Rotate(To * (eased - Done));
                Done = eased;
                break;
            case "fade":
                foreach (Renderer faded in Faded)
                {
                    Color color = faded.material.color;
                    color.a = Mathf.LerpUnclamped(From.x, To.x, eased);
                    faded.material.color = color;
                }
                break;
        }
        if (percentage < 1f) return;
        if ("loop".Equals(Args["looptype"]))
        {
            Elapsed = 0f;
            Done = 0f;
        }
        else Complete();
    }

    private void Complete()
    {
        Destroy(this);
        if (Args.Contains("oncomplete"))
        {
            GameObject receiver = Args.Contains("oncompletetarget") ? (GameObject)Args["oncompletetarget"] : gameObject;
            receiver.SendMessage((string)Args["oncomplete"], null, SendMessageOptions.DontRequireReceiver);
        }
    }

    /// <summary>The share of the way covered at time t (0..1) of the tween.</summary>
    private static float Evaluate(EaseType ease, float t)
    {
        switch (ease)
        {
            case EaseType.easeInCubic: return t * t * t;
            case EaseType.easeOutCubic: return (t - 1f) * (t - 1f) * (t - 1f) + 1f;
            case EaseType.linear: return t;
            default: return t >= 1f ? 1f : 1f - Mathf.Pow(2f, -10f * t);
        }
    }
}
