/*
 * Supplies a frame delta that ignores Time.timeScale, and plays an Animation on that clock so it
 * keeps moving while the time scale is zero.
 */
using UnityEngine;
using BriteVel;

public static class TimeManagerUnscaled
{
    public static float TimeScale = 1.0f;

    public static float DeltaTime
    {
        get
        {
            return UnScaledDeltaTime * TimeScale;
        }
    }

    public static float UnScaledDeltaTime
    {
        get
        {
            // A frame longer than 0.1 s counts as zero, so a hitch adds no time.
            return (Time.unscaledDeltaTime > 0.1f) ? 0.0f : Time.unscaledDeltaTime;
        }
    }
}

[RequireComponent(typeof(Animation))]
public class TimeScaleIgnoreAnimation : MonoBehaviour
{
    private Animation anim;
    private AnimationState animState;
    private float t = 0f;

    void Awake()
    {
        anim = GetComponent<Animation>();
        animState = anim[anim.clip.name];
        t = 0f;
    }

    void Update()
    {
        if (anim.isPlaying)
        {
            // Time advances by the real frame time, capped at Time.maximumDeltaTime, and the
            // default clip's state is sampled at that time by hand.
            t += Mathf.Min(Time.maximumDeltaTime, Time.unscaledDeltaTime);
            animState.time = t;
            anim.Sample();
        }
        else
        {
            t = 0f;
        }
    }

    void OnDisable()
    {
        t = 0f;
    }
}
