/*
 * Shakes a view's camera by writing a random local offset each frame, within the range set by
 * Init, and shrinks it linearly to zero over the duration. Shake runs a coroutine on the per-frame
 * proxy. Stop halts every coroutine on that proxy and recenters the offset.
 */
using UnityEngine;
using System.Collections;
using BriteVel;

public class CameraShaker<T>
    : MonoSingleton<CameraShaker<T>, MonoProxyUpdateDestroy> where T : View, new()
{
    Vector2 min;
    Vector2 max;

    public CameraShaker()
    {
    }

    public static void Init(Vector2 min, Vector2 max)
    {
        Instance.SetActive(true);

        Instance.min = min;
        Instance.max = max;
    }

    public static void Shake(float duration)
    {
        Instance.monoProxy.StartCoroutine(Instance.CoroutShake(duration));
    }

    public static void Stop()
    {
        Instance.monoProxy.StopAllCoroutines();
        Viewport<T>.LocalPositionXY = new Vector2(0.0f, 0.0f);
    }

    void SetActive(bool value)
    {
        monoProxy.enabled = value;
    }

    protected override void MonoSingletonClear()
    {
    }

    IEnumerator CoroutShake(float duration)
    {
        float timeElapsed = 0.0f;

        do
        {
            float xPos = Random.Range(min.x, max.x);
            float yPos = Random.Range(min.y, max.y);
            // Halfway through, the offset is half of a random point in the range. Elapsed time
            // advances by TimeManagerUnscaled.DeltaTime, not Time.deltaTime.
            Viewport<T>.LocalPositionXY = Vector2.Lerp(new Vector2(xPos, yPos), Vector2.zero, timeElapsed / duration);
            timeElapsed += TimeManagerUnscaled.DeltaTime;
            yield return null;
        } while (timeElapsed < duration);

        Viewport<T>.LocalPositionXY = new Vector2(0.0f, 0.0f);
    }
}

public class CameraShakerGame 
    : CameraShaker<ViewGame>
{
}
