/*
 * Drags a view's camera with one touch and eases it toward a clamped target each frame. Activate
 * enables the per-frame proxy, derives the bounds from the view's world size and snaps to a start
 * point. Touch events from a full-screen button then set the target, and the Update event moves
 * toward it. ScrollTo eases to a point, while SetInstantly jumps there. The first instance builds
 * the button, and Destroy unsubscribes from it.
 */
using UnityEngine;
using BriteVel;
using BriteVel.Input;
using MGUI;

public class CameraScroller<T> 
    : MonoSingleton<CameraScroller<T>, MonoProxyUpdateDestroy>
    , ISubscriberDataOnly<ScreenTouch> where T : View, new()
{
    long beginTouchId = -1;
    Vector2 min;
    Vector2 max;
    Vector2 touchStart;
    Vector2 localPosTo;
    /// <summary>
    /// This is static inside a generic class, so each view type T gets its own button, built once
    /// and shared by later instances of that closed type.
    /// </summary>
    private static FullscreenButton fullBtn;

    public CameraScroller()
    {
        if (fullBtn == null)
        {
            fullBtn = FullscreenButton.Build(ViewUI.Layers.CameraScroll, 0.0f, true);
        }

        fullBtn.SubscriberDataOnlyAdd(this);
    }

    void ISubscriberDataOnly<ScreenTouch>.Event(ScreenTouch eventData)
    {
        switch(eventData.Phase)
        {
            case ScreenTouchPhase.Began:
                beginTouchId = eventData.UniqID;
                touchStart = Viewport<T>.PositionXY;
                break;
            
            case ScreenTouchPhase.Moved:
                if (beginTouchId == eventData.UniqID)
                {
                    Vector2 posDelta = eventData.PositionDeltaFromStart;

                    // Deltas shorter than about 0.0316, the square root of the threshold, are
                    // ignored.
                    if (posDelta.sqrMagnitude > 0.001f)
                    {
                        const float SCROLL_MULTIPLIER = 51.2f;
                        // The target moves opposite the finger: a delta of (0.1, 0) puts it 5.12
                        // left of the position where the touch began.
                        PosTo = touchStart - new Vector2(posDelta.x * SCROLL_MULTIPLIER, posDelta.y * SCROLL_MULTIPLIER);
                    }
                }
                break;
        }
    }

    public Vector2 PosTo
    {
        get
        {
            return localPosTo;
        }

        set
        {
            localPosTo = LimitPositionToBounds(value);
        }
    }

    Vector2 LimitPositionToBounds(Vector2 position)
    {
        return new Vector2(
                Mathf.Min(Mathf.Max(position.x, min.x), max.x),
                Mathf.Min(Mathf.Max(position.y, min.y), max.y)
            );
    }

    void SetInitPos(Vector2 initPosition)
    {
        PosTo = LimitPositionToBounds(initPosition);
        Viewport<T>.PositionXY = PosTo;
        touchStart = PosTo;
    }

    public static void Activate(Vector2 initPosition, Vector2 min, Vector2 max)
    {
        Instance.SetActive(true);

        Vector2 worldSizeMax = Viewport<T>.WorldSizeMax();

        // Both bounds stay at least worldSizeMax. With worldSizeMax (10,5), min (0,0) and max
        // (40,20), the range becomes (10,5) to (30,15).
        Vector2 adjustedMin = min + worldSizeMax;
        
        Instance.min = new Vector2(Mathf.Max(worldSizeMax.x, adjustedMin.x), Mathf.Max(worldSizeMax.y, adjustedMin.y));
        Instance.max = Vector2.Max(max - worldSizeMax, Viewport<T>.WorldSizeMax());

        Instance.SetInitPos(initPosition);
    }

    public static void ScrollTo(Vector2 posTo)
    {
        Instance.PosTo = posTo;
    }

    public static void SetInstantly(Vector2 posTo)
    {
        Instance.SetInitPos(posTo);
    }

    void SetActive(bool value)
    {
        monoProxy.enabled = value;
        fullBtn.Activate(true, this);
    }

    public override void ProxyEvent(MonoEvent monoEvent)
    {
        base.ProxyEvent(monoEvent);

        switch (monoEvent)
        {
            case MonoEvent.Update:
                // Each frame covers Time.deltaTime*5 of the remaining gap, about 8% at 60 frames
                // per second, so the camera slows as it nears PosTo.
                Viewport<T>.PositionXY = Vector2.Lerp(Viewport<T>.PositionXY, PosTo, Time.deltaTime * 5.0f);
                break;
            case MonoEvent.Destroy:
                fullBtn.SubscriberDataOnlyRemove(this);
                break;
        }
    }

    protected override void MonoSingletonClear()
    {
    }
}

public class CameraScrollerGame 
    : CameraScroller<ViewGame>
{
}
