// Stand-in for iTween: a component that tweens its object over time with iTween's ease types, then sends its oncomplete message.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    public enum EaseType
    {
        easeInCubic,
        easeOutCubic,
        easeOutExpo
    }

    private string Type;
    private Hashtable Args;
    private float Duration;
    private EaseType Ease;
    private float Elapsed;
    private bool Running;
    private Vector3 From;
    private Vector3 To;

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

    /// <summary>Moves the object's position (or local position with "islocal") to the given "x", "y" and "z".</summary>
    public static void MoveTo(GameObject target, Hashtable args) => Launch(target, "move", args);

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
        tween.Ease = tween.Args.Contains("easetype") ? (EaseType)tween.Args["easetype"] : EaseType.easeOutExpo;
    }

    private bool IsLocal => Args.Contains("islocal") && (bool)Args["islocal"];

    private Vector3 Position
    {
        get => IsLocal ? transform.localPosition : transform.position;
        set
        {
            if (IsLocal) transform.localPosition = value;
            else transform.position = value;
        }
    }

    private void Begin()
    {
        From = Position;
        To = From;
        if (Args.Contains("x")) To.x = Convert.ToSingle(Args["x"]);
        if (Args.Contains("y")) To.y = Convert.ToSingle(Args["y"]);
        if (Args.Contains("z")) To.z = Convert.ToSingle(Args["z"]);
        Running = true;
    }

    private void Update()
    {
        if (!Running) Begin();
        Elapsed += Time.deltaTime;
        float percentage = Duration > 0f ? Mathf.Clamp01(Elapsed / Duration) : 1f;
        Position = Vector3.LerpUnclamped(From, To, Evaluate(Ease, percentage));
        if (percentage >= 1f) Complete();
    }

    private void Complete()
    {
        Destroy(this);
        if (Args.Contains("oncomplete"))
        {
            GameObject receiver = Args.Contains("oncompletetarget") ? (GameObject)Args["oncompletetarget"] : gameObject;
            receiver.SendMessage((string)Args["oncomplete"], Args["oncompleteparams"], SendMessageOptions.DontRequireReceiver);
        }
    }

    /// <summary>The share of the way covered at time t (0..1) of the tween.</summary>
    private static float Evaluate(EaseType ease, float t)
    {
        switch (ease)
        {
            case EaseType.easeInCubic: return t * t * t;
            case EaseType.easeOutCubic: return (t - 1f) * (t - 1f) * (t - 1f) + 1f;
            default: return t >= 1f ? 1f : 1f - Mathf.Pow(2f, -10f * t);
        }
    }
}
