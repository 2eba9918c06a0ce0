// Stand-in for the iTween animation script: Hash, MoveTo, ScaleTo, PunchScale, PunchPosition and
// Stop, run each frame by the engine stand-in. Motion is linear whatever the ease type; a punch
// swings about where it started and comes back there.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class iTween
{
    private enum Kind { MOVE, SCALE, PUNCH_SCALE, PUNCH_POSITION }

    internal static readonly List<iTween> s_tweens = new List<iTween>();

    private GameObject m_target;
    private Kind m_kind;
    private string m_name;
    private Vector3 m_from;
    private Vector3 m_to; // the end value, or a punch's amount
    private float m_time;
    private float m_elapsed; // starts at minus the delay
    private string m_loopType;
    private bool m_forward = true;
    private string m_onComplete;
    private GameObject m_onCompleteTarget;

    /// <summary>
    /// Names and values in turn; names are read without regard to case.
    /// </summary>
    public static Hashtable Hash(params object[] a_args)
    {
        Hashtable hash = new Hashtable(StringComparer.OrdinalIgnoreCase);
        for (int i = 0; i + 1 < a_args.Length; i += 2)
            hash[a_args[i]] = a_args[i + 1];
        return hash;
    }

    public static void MoveTo(GameObject a_target, Hashtable a_args) => Launch(a_target, Kind.MOVE, a_args, "position");
    public static void ScaleTo(GameObject a_target, Hashtable a_args) => Launch(a_target, Kind.SCALE, a_args, "scale");
    public static void PunchScale(GameObject a_target, Hashtable a_args) => Launch(a_target, Kind.PUNCH_SCALE, a_args, "amount");
    public static void PunchScale(GameObject a_target, Vector3 a_amount, float a_time) => PunchScale(a_target, Hash("amount", a_amount, "time", a_time));
    public static void PunchPosition(GameObject a_target, Hashtable a_args) => Launch(a_target, Kind.PUNCH_POSITION, a_args, "amount");
    public static void PunchPosition(GameObject a_target, Vector3 a_amount, float a_time) => PunchPosition(a_target, Hash("amount", a_amount, "time", a_time));

    public static void Stop(GameObject a_target) => s_tweens.RemoveAll(a_tween => a_tween.m_target == a_target);
    public static void Stop(GameObject a_target, string a_name) => s_tweens.RemoveAll(a_tween => a_tween.m_target == a_target && a_tween.m_name == a_name);

    private static void Launch(GameObject a_target, Kind a_kind, Hashtable a_args, string a_toName)
    {
        bool scale = a_kind == Kind.SCALE || a_kind == Kind.PUNCH_SCALE;
        s_tweens.Add(new iTween
        {
            m_target = a_target,
            m_kind = a_kind,
            m_name = a_args["name"] as string,
            m_from = scale ? a_target.transform.localScale : a_target.transform.position,
            m_to = (Vector3)a_args[a_toName],
            m_time = a_args.ContainsKey("time") ? Convert.ToSingle(a_args["time"]) : 1.0f,
            m_elapsed = a_args.ContainsKey("delay") ? -Convert.ToSingle(a_args["delay"]) : 0.0f,
            m_loopType = Convert.ToString(a_args["looptype"]).ToLowerInvariant(), // none unless loop or pingpong
            m_onComplete = a_args["oncomplete"] as string,
            m_onCompleteTarget = (a_args["oncompletetarget"] as GameObject) ?? a_target
        });
    }

    /// <summary>
    /// A tween whose object is gone is dropped. At its end, looptype none removes it and sends
    /// "oncomplete"; loop starts it again and pingpong turns it round.
    /// </summary>
    internal static void Tick()
    {
        foreach (iTween tween in s_tweens.ToArray())
        {
            if (!s_tweens.Contains(tween))
                continue;
            if (!tween.m_target)
            {
                s_tweens.Remove(tween);
                continue;
            }

            tween.m_elapsed += Time.deltaTime;
            if (tween.m_elapsed < 0.0f)
                continue;

            float t = tween.m_time > 0.0f ? Math.Min(tween.m_elapsed / tween.m_time, 1.0f) : 1.0f;
            tween.Apply(tween.m_forward ? t : 1.0f - t);
            if (t < 1.0f)
                continue;

            if (tween.m_loopType == "loop" || tween.m_loopType == "pingpong")
            {
                tween.m_elapsed = 0.0f;
                tween.m_forward = tween.m_loopType == "loop" || !tween.m_forward;
                continue;
            }

            s_tweens.Remove(tween);
            if (tween.m_onComplete != null && tween.m_onCompleteTarget)
                tween.m_onCompleteTarget.SendMessage(tween.m_onComplete);
        }
    }

    private void Apply(float a_t)
    {
        Transform transform = m_target.transform;
        Vector3 punch = m_from + m_to * (Mathf.Sin(2.0f * Mathf.PI * a_t) * (1.0f - a_t));

        switch (m_kind)
        {
            case Kind.MOVE: transform.position = Vector3.Lerp(m_from, m_to, a_t); break;
            case Kind.SCALE: transform.localScale = Vector3.Lerp(m_from, m_to, a_t); break;
            case Kind.PUNCH_SCALE: transform.localScale = punch; break;
            case Kind.PUNCH_POSITION: transform.position = punch; break;
        }
    }
}
