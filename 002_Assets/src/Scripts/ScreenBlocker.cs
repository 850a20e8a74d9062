/*
 * Provides a touch receiver whose raycast handler answers every event with Feedback.Break. It adds
 * helpers to size its box, place it at the viewport centre of a view, and test viewport points
 * against a cached rectangle. SetBound sets the collider and the cached rectangle together, and
 * Intersects reads only that rectangle.
 */
using BriteVel;
using UnityEngine;

//タッチを妨害する
public class ScreenBlocker : ScreenTouchReceiver
{
    BoxCollider boxCollider;
    Bounds bnd;

    public static ScreenBlocker BuildScreenBlocker()
    {
        Transform screenBlock = new GameObject().transform;
        // The collider is added before the ScreenBlocker component, so Awake finds it and does not
        // add a second one.
        var boxCollider = screenBlock.gameObject.AddComponent<BoxCollider>();
        boxCollider.size = BriteVel.Viewport<ViewUI>.ViewportSizeToWorld(new Vector3(1, 1));
        ScreenBlocker screenBlockTouchReceiver = screenBlock.gameObject.AddComponent<ScreenBlocker>();
        screenBlock.gameObject.name = "ScreenBlock";
        BriteVel.Viewport<ViewUI>.AssignToView(screenBlock.gameObject);
        return screenBlockTouchReceiver;
    }

    public Vector3 WorldCenter
    {
        get { return boxCollider.center + Position; }
    }

    public float Radius
    {
        // Half the diagonal of the collider's world bounds; for example, bounds of 4 by 2 with no
        // depth give about 2.24.
        get { return (boxCollider.bounds.max - boxCollider.bounds.min).magnitude / 2f; }
    }

    protected override void Awake()
    {
        base.Awake();
        boxCollider = GetComponent<BoxCollider>();
        if (boxCollider == null)
        {
            boxCollider = gameObject.AddComponent<BoxCollider>();
        }
    }

    public void Activate<T>(int layer, float layerDepth) where T : BriteVel.View, new()
    {
        BriteVel.Viewport<T>.SetObjectViewPos(this, new Vector3(0.5f, 0.5f, layerDepth), layer);
        gameObject.SetActive(true);
    }

    public void SetActive(bool value)
    {
        gameObject.SetActive(value);
    }

    public void SetBound(Vector2 size, Vector2 center)
    {
        boxCollider.center = center;
        boxCollider.size = size;
        // The rectangle uses PosXY at the moment of the call, so it is not updated if the object
        // moves later. Until SetBound runs, bnd is the zero-size default at the origin.
        bnd = new Bounds(PosXY + center, size);
    }

    public bool Intersects<T>(Vector2 viewportPoint) where T : BriteVel.View, new()
    {
        var min = this.bnd.min;
        var max = this.bnd.max;

        // The ray is built through the UI viewport, and only its origin's x and y are checked,
        // edges included; for example, bounds from (-1, -1) to (1, 1) contain an origin at (1,
        // 0.5).
        var ray = Viewport<ViewUI>.BuildRay(viewportPoint);
        var pos = ray.origin;

        return pos.x >= min.x && pos.x <= max.x
            && pos.y >= min.y && pos.y <= max.y;
    }

    public override ScreenTouchReceiver.FeedbackData ScreenTouchRaycastEvent(BriteVel.ScreenTouchRaycaster.RaycastData raycastData,
        ref BriteVel.Input.ScreenTouchData touchData)
    {
        // Ignores raycastData and touchData and gives the same answer for every event.
        return new ScreenTouchReceiver.FeedbackData(Feedback.Break, true);
    }
}
