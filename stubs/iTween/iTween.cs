// Stand-in for iTween: MoveTo/ScaleTo tween the target over scaled time after a delay, as a component that removes itself.
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    public enum EaseType { linear, easeOutBounce }

    private bool mMove, mDone, mStarted;
    private Vector3 mFrom, mTo;
    private float mTime, mDelay, mElapsed;
    private EaseType mEase;

    public static Hashtable Hash(params object[] args)
    {
        Hashtable table = new Hashtable();
        for (int i = 0; i + 1 < args.Length; i += 2)
            table[args[i]] = args[i + 1];
        return table;
    }

    public static void MoveTo(GameObject target, Hashtable args)
    {
        // Only position, time, delay and easetype are read, and other keys such as callbacks are
        // ignored; without easetype the motion is linear, unlike iTween, whose default is
        // easeOutExpo.
        Launch(target, true, (Vector3)args["position"], Number(args, "time", 1f), Number(args, "delay", 0f),
            args.ContainsKey("easetype") ? (EaseType)args["easetype"] : EaseType.linear);
    }

    public static void MoveTo(GameObject target, Vector3 position, float time)
    {
        Launch(target, true, position, time, 0f, EaseType.linear);
    }

    public static void ScaleTo(GameObject target, Vector3 scale, float time)
    {
        Launch(target, false, scale, time, 0f, EaseType.linear);
    }

    static float Number(Hashtable args, string key, float def)
    {
        return args.ContainsKey(key) ? System.Convert.ToSingle(args[key]) : def;
    }

    // A new tween of the same kind on the same object replaces the running one.
    static void Launch(GameObject target, bool move, Vector3 to, float time, float delay, EaseType ease)
    {
        iTween tween = null;
        foreach (iTween t in target.GetComponents<iTween>())
            if (!t.mDone && t.mMove == move)
                tween = t;
        if (tween == null)
            tween = target.AddComponent<iTween>();
        tween.mMove = move;
        tween.mTo = to;
        tween.mTime = time;
        tween.mDelay = delay;
        tween.mEase = ease;
        tween.mElapsed = 0f;
        tween.mStarted = false;
    }

    void Update()
    {
        if (mDone)
            return;
        mElapsed += Time.deltaTime;
        if (mElapsed < mDelay)
            return;
        if (!mStarted) {
            mFrom = mMove ? transform.position : transform.localScale;
            mStarted = true;
        }
        float t = mTime > 0f ? System.Math.Min(1f, (mElapsed - mDelay) / mTime) : 1f;
        Vector3 value = mFrom + (mTo - mFrom) * (mEase == EaseType.easeOutBounce ? Bounce(t) : t);
        if (mMove)
            transform.position = value;
        else
            transform.localScale = value;
        if (t >= 1f) {
            mDone = true;
            Destroy(this);
        }
    }

    // Robert Penner's ease-out bounce.
    static float Bounce(float t)
    {
        if (t < 1f / 2.75f)
            return 7.5625f * t * t;
        if (t < 2f / 2.75f) {
            t -= 1.5f / 2.75f;
            return 7.5625f * t * t + 0.75f;
        }
        if (t < 2.5f / 2.75f) {
            t -= 2.25f / 2.75f;
            return 7.5625f * t * t + 0.9375f;
        }
        t -= 2.625f / 2.75f;
        return 7.5625f * t * t + 0.984375f;
    }
}
