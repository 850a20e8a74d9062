/*
 * Flies each collected drop bag from where it appeared in the game view to a row in the UI corner.
 * The data-only subscription hears of each new DropBag and subscribes to that bag's events. On
 * Collected, a reused or newly built polyline interpolator carries the bag along a two-point
 * Bezier curve. When the interpolator reports 1f, the bag is parked under this indicator, and the
 * interpolator is deactivated and stacked for reuse. Each bag gets the next slot, one interval
 * further left.
 */
namespace Battle.GUI
{
	public class CollectedDropItemIndicator : BriteVel.MonoCached, BriteVel.ISubscriber<DropBag.Events, DropBag>, BriteVel.ISubscriberDataOnly<DropBag>, BriteVel.ISubscriber<float, CollectedDropItemIndicator.Data>
	{
		public struct Data
		{
			public BriteVel.InterpolatorPolyline interpolator;

			public DropBag bag;

			public UnityEngine.Vector3 pos;

			public Data(BriteVel.InterpolatorPolyline interpolator, DropBag bag, UnityEngine.Vector3 pos)
			{
				this.interpolator = interpolator;
				this.bag = bag;
				this.pos = pos;
			}
		}

		[UnityEngine.SerializeField]
		private float interval;

		private UnityEngine.Vector3 nextPos;

		/// <summary>
		/// Idle interpolators returned by the float handler; Collected pops one before building a
		/// new one.
		/// </summary>
		private System.Collections.Generic.Stack<BriteVel.InterpolatorPolyline> interStack = new System.Collections.Generic.Stack<BriteVel.InterpolatorPolyline>();

		private const float POS_SLOPE = 2f;

		private const float SLOPE_MAX_LENGTH = 5f;

		private const float ANGLE_RANGE = 180f;

		/// <summary>
		/// Start tangent angle is 90 minus 180 times a random value, so it falls between -90° and
		/// 90°.
		/// </summary>
		private float angleRangeHalf = 90f;

		void BriteVel.ISubscriber<DropBag.Events, DropBag>.Event(DropBag.Events eventData, DropBag eventId)
		{
			switch (eventData)
			{
			case DropBag.Events.Collected:
            {
                var bag = BriteVel.PoolItemDictionary<DropBag.Type, DropBag>.Fetch(eventId.Key);
                bag.IsTapable(false);
                BriteVel.InterpolatorPolyline interpolatorPolyline;
                if (this.interStack.Count > 0)
                {
                    interpolatorPolyline = this.interStack.Pop();
                    interpolatorPolyline.gameObject.SetActive(true);
                }
                else
                {
                    interpolatorPolyline = BriteVel.MonoCached.Build<BriteVel.InterpolatorPolyline>();
                }
                // The bag's game-view position becomes a viewport point with z cleared, then a UI
                // world point, so the curve starts where the bag was on screen.
                var pos00 = BriteVel.Viewport<ViewGame>.WorldToViewport(eventId.Position); pos00.z = 0f;
                var pos0 = BriteVel.Viewport<ViewUI>.ViewportToWorld(pos00, 8);
                var pos1 = this.IncrementBagPlace();
				UnityEngine.Vector3 vec = pos1 - pos0;
				// Tangent length is a quarter of the flight distance, capped at 5: a 12-unit
				// flight gets 3, a 40-unit flight gets 5.
				UnityEngine.Vector3 vec2 = vec * 0.25f;
				if (vec2.magnitude > 5f)
				{
					vec2 = vec2.normalized * 5f;
				}
				BriteVel.Bezier.Point point = new BriteVel.Bezier.Point(pos0, UnityEngine.Quaternion.AngleAxis(this.angleRangeHalf - 180f * UnityEngine.Random.value, -UnityEngine.Vector3.forward) * vec2);
				// The end tangent has length 2 and points opposite the flight direction.
				BriteVel.Bezier.Point point2 = new BriteVel.Bezier.Point(pos1, UnityEngine.Quaternion.identity * -vec2.normalized * 2f);
				interpolatorPolyline.SetPolyline(new BriteVel.Bezier(new BriteVel.Bezier.Point[]
				{
					point,
					point2
				}).BuildPolyline(10));
				interpolatorPolyline.function = new BriteVel.FunctionPseudoSigmoid(3f);
				// Mathf.Lerp clamps its factor, so time runs from 0.25 at distance 0 to 1 at
				// distance 25 or more; a 10-unit flight gets 0.55.
				interpolatorPolyline.time = UnityEngine.Mathf.Lerp(0.25f, 1f, vec.magnitude / 25f);
				interpolatorPolyline.AddChild(bag);
                BriteVel.Viewport<ViewUI>.AssignToView(bag.gameObject, true);
                interpolatorPolyline.Subscribe<CollectedDropItemIndicator.Data>(1f, this, new CollectedDropItemIndicator.Data(interpolatorPolyline, bag, pos1));
                interpolatorPolyline.Play();
				break;
            }
			}
		}

		/// <summary>
		/// Handles the 1f subscription made on Collected. It unsubscribes first, so the
		/// interpolator holds no stale subscription when it is popped again.
		/// </summary>
		void BriteVel.ISubscriber<float, CollectedDropItemIndicator.Data>.Event(float eventData, CollectedDropItemIndicator.Data eventId)
		{
			BriteVel.InterpolatorPolyline interpolator = eventId.interpolator;
			interpolator.Unsubscribe(this);
			eventId.bag.SetParent(this.selfTransform);
			eventId.bag.Position = eventId.pos;
			interpolator.gameObject.SetActive(false);
			this.interStack.Push(interpolator);
		}

		protected void Start()
		{
			// Anchored to the top-right UI corner, 0.25 left and 4 down. nextPos starts here, so
			// the first bag lands one interval to its left.
			UnityEngine.Vector3 position = BriteVel.Viewport<ViewUI>.ViewportToWorld(new UnityEngine.Vector3(1f, 1f), 8);
			position.x -= 0.25f;
			position.y -= 4f;
			this.Position = position;
			this.nextPos = position;
			DropBag.SubscribeDataOnly(this);
		}

		/// <summary>
		/// Each call moves one interval left and 0.001 lower in z, so no two bags share a depth.
		/// </summary>
		private UnityEngine.Vector3 IncrementBagPlace()
		{
			this.nextPos += new UnityEngine.Vector3(-this.interval, 0f, -0.001f);
			return this.nextPos;
		}

		public void Event(DropBag eventData)
		{
			eventData.Subscribe<DropBag>(this, eventData);
		}

		/// <summary>
		/// Pairs with the SubscribeDataOnly call in Start.
		/// </summary>
		private void OnDestroy()
		{
			DropBag.UnSubscribeDataOnly(this);
		}
	}
}
