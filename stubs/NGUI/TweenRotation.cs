// Stand-in for NGUI's TweenRotation (Tasharen Entertainment): turns its transform's local Euler angles from
// `from` to `to` over `duration` seconds of unscaled time (NGUI tweens ignore the time scale by default),
// shaped by animationCurve, then stops and calls its onFinished delegates. callWhenFinished only names a
// method for an event receiver, which the game never sets, so nothing is sent by name.
using System.Collections.Generic;
using UnityEngine;

public class TweenRotation : MonoBehaviour
{
    public Vector3 from;
    public Vector3 to;
    public float duration = 1f;
    public AnimationCurve animationCurve = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 1f));
    public List<EventDelegate> onFinished = new List<EventDelegate>();
    public string callWhenFinished;

    float factor;
    float direction = 1f;

    public void Play(bool forward)
    {
        direction = forward ? 1f : -1f;
        enabled = true;
    }

    void Update()
    {
        factor += duration > 0f ? Time.unscaledDeltaTime / duration * direction : direction;
        bool finished = direction > 0f ? factor >= 1f : factor <= 0f;
        factor = Mathf.Clamp01(factor);
        float value = animationCurve != null ? animationCurve.Evaluate(factor) : factor;
        transform.localEulerAngles = new Vector3(from.x + (to.x - from.x) * value, from.y + (to.y - from.y) * value,
            from.z + (to.z - from.z) * value);
        if (!finished)
            return;
        enabled = false;
        foreach (EventDelegate d in new List<EventDelegate>(onFinished))
            d.Execute();
    }
}
