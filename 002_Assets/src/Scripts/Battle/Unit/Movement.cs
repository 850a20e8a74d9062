/*
 * Moves a Transform over time: each movement object drives the Transform it is given. Update
 * advances by Time.deltaTime, so it is stepped each frame, and returns false when the movement has
 * nothing more to do. Restart and Continue reset or resume the movement. OnRoute does the actual
 * walking: it advances a distance along a Route at speed units per second and mirrors the object
 * when its horizontal direction reverses. ChaseUnit and FollowOnRoute build on OnRoute, rebuilding
 * routes with BattleField.BuildRoute toward a moving unit or toward another walker. OnPoint pins
 * the object to one position.
 */
using System;
using UnityEngine;
using BriteVel;

public abstract class Movement
{
    /// <summary>
    /// Chases a unit along a shortest route to that unit's position, rebuilding the route as the
    /// unit moves. It listens to the unit's pool events, so a deactivated target ends the chase.
    /// </summary>
    public class ChaseUnit : Movement, ISubscriberDataOnly<PoolEvent>
    {
        Battle.UnitBase target;

        Movement.OnRoute movement;

        /// <summary>
        /// Forces a route rebuild every 3 seconds of timer time, even if the current route is
        /// unfinished, so the path keeps up with a moving target.
        /// </summary>
        TimerSimple recalculateTimer = new TimerSimple(3f);

        public ChaseUnit(Transform selfTransform, Battle.UnitBase target, float speed) : base(selfTransform)
        {
            this.target = target;
            // RebuildRoute reads transform, which the base constructor has already set, and
            // target, so target must not be null here.
            this.movement = new Movement.OnRoute(selfTransform, RebuildRoute(), speed);
            target.SubscriberPoolAdd(this);
        }

        void ISubscriberDataOnly<PoolEvent>.Event(PoolEvent eventData)
        {
            switch (eventData)
            {
                case PoolEvent.Deactivated:
                    // Clearing the target makes Update return false from then on, which ends the
                    // chase.
                    target = null;
                    break;
            }
        }


        public override void Restart()
        {
            movement.Restart();
        }

        public override bool Update()
        {
            if (target == null)
            {
                return false;
            }

            // When the timer fires, short-circuiting skips advancing the inner route this frame.
            // Otherwise the route is advanced, and a false result (route finished) also triggers a
            // rebuild.
            if (recalculateTimer.Update() || !movement.Update())
            {
                // Setting Route restarts the inner walker at distance 0, the start of the new
                // route, which is the unit's current position. The Update that follows moves it
                // this frame.
                movement.Route = RebuildRoute();
                movement.Update();
            }

            // Stays true while the target exists, even after the target has been reached.
            return true;
        }

        public override void Continue()
        {
            movement.Continue();
        }

        private Route RebuildRoute()
        {
            return Battle.BattleField.BuildRoute(transform.position, target.Position, Battle.Field.SearchType.Shortest);
        }
    }

    /// <summary>
    /// Walks to where another OnRoute walker currently is, then joins that walker's route. It stays
    /// within a random offset of the leader's distance by pausing whenever it gets too far ahead.
    /// </summary>
    public class FollowOnRoute : Movement.OnRoute
    {
        private enum State
        {
            OnWayToRoute,
            OnRoute,
            OnWait
        }

        OnRoute leadingRoute;
        State state;

        float distanceOffset;
        /// <summary>
        /// The leader's distance along its route at the moment the current approach route was
        /// built. The follower takes up the leading route at this distance.
        /// </summary>
        float encounterDistanceOnRoute;
        TimerSimple timer;

        public FollowOnRoute(Transform transform, OnRoute leadingRoute, float speed) : this(transform, leadingRoute, speed, transform.position) { }

        public FollowOnRoute(Transform transform, OnRoute leadingRoute, float speed, Vector3 from) : base(transform, Battle.BattleField.BuildRoute(from, leadingRoute.GetCurrentPosition(), Battle.Field.SearchType.Shortest), speed)
        {
            this.leadingRoute = leadingRoute;
            this.encounterDistanceOnRoute = leadingRoute.distance;
            this.state = State.OnWayToRoute;
            // A random 1.5 to 2.5 second timer, used both to rebuild the approach route and to
            // limit how soon a wait can end.
            this.timer = new TimerSimple(UnityEngine.Random.Range(1.5f, 2.5f), TimerSimple.DeltaTimeType.Normal);
            // A random 1.5 to 2.5 units, so followers with different values spread out along the
            // route.
            this.distanceOffset = UnityEngine.Random.Range(1.5f, 2.5f);
        }

        public override bool Update()
        {
            switch (state)
            {
                case State.OnWayToRoute:
                    if (base.Update())
                    {
                        // While approaching, the route to the leader's position is rebuilt each
                        // time the timer reports true, because the leader keeps moving.
                        if (timer.Update())
                        {
                            UpdateRoute();
                        }
                    }
                    else
                    {
                        // Assigning Route restarts at distance 0, so distance must be set after
                        // it. This places the follower where the leader was when the approach
                        // route was built.
                        Route = leadingRoute.Route;
                        this.distance = encounterDistanceOnRoute;
                        state = State.OnRoute;
                        // Recursing runs the OnRoute branch in this same frame, so the follower
                        // moves along the new route at once.
                        return Update();
                    }
                    break;

                case State.OnRoute:
                    // Example: with offset 2 and the leader at distance 10, the follower keeps
                    // walking until its distance reaches 12, then waits.
                    if (leadingRoute.distance + distanceOffset > distance)
                    {
                        base.Update();
                    }
                    else
                    {
                        state = State.OnWait;
                        return false;
                    }
                    break;

                case State.OnWait:
                    // Continuing the example, the wait ends only when the timer reports true and
                    // the leader has passed 14, which is 2 beyond the follower's 12.
                    if (timer.Update() && leadingRoute.distance - distanceOffset > distance)
                    {
                        state = State.OnRoute;
                    }
                    // Returns false while waiting, including on the frame the wait ends.
                    return false;
                default:
                    return false;
            }

            return true;
        }

        private void UpdateRoute()
        {
            encounterDistanceOnRoute = leadingRoute.distance;
            Route = Battle.BattleField.BuildRoute(transform.position, leadingRoute.GetCurrentPosition(), Battle.Field.SearchType.Shortest);
        }

        public override void Continue()
        {
            base.Continue();
            switch (state)
            {
                case State.OnWayToRoute:
                    // On resume, the approach route is rebuilt from the current position to the
                    // leader's current position, since both may have moved.
                    timer.Reset();
                    UpdateRoute();
                    break;
            }
        }
    }

    struct Obj
    {
        public Transform position;
        public Transform direction;

        public Obj(Transform position, Transform direction)
        {
            this.position = position;
            this.direction = direction;
        }
    }

    /// <summary>
    /// Holds the object at a fixed point: Restart and Continue move it there, and Update reports no
    /// ongoing movement.
    /// </summary>
    public class OnPoint : Movement
    {
        Vector3 point;

        public OnPoint(Transform transform, Vector3 point) : base(transform)
        {
            this.point = point;
            Update();
        }

        public override void Restart()
        {
            transform.position = point;
        }

        public override bool Update()
        {
            return false;
        }

        public override void Continue()
        {
            Restart();
        }
    }

    /// <summary>
    /// Walks a route by distance from its start, flipping the object's facing whenever the
    /// horizontal direction of travel reverses.
    /// </summary>
    public class OnRoute : Movement
    {
        Route route;
        public Route Route
        {
            get
            {
                return route;
            }
            set
            {
                route = value;
                // A new route starts over at distance 0 and snaps the object to the route's first
                // position.
                Restart();
            }
        }

        /// <summary>
        /// Distance walked along the current route. FollowOnRoute reads it to compare a follower's
        /// progress with its leader's.
        /// </summary>
        public float distance { get; protected set; }

        bool isInvDirection;

        public OnRoute(Transform transform, Route route, float speed) : base(transform)
        {
            this.route = route;
            this.speed = speed;

            transform.position = route.GetPositionByDistance(0);
            CheckRotation();
        }

        public override void Restart()
        {
            distance = 0;
            transform.position = route.GetPositionByDistance(distance);
            CheckRotation();
        }

        public override bool Update()
        {
            distance += Time.deltaTime * speed;
            UpdatePos(distance);

            // Returns false once distance passes the route length; distance keeps growing if
            // Update is still called.
            return distance <= route.Length;
        }

        static Quaternion invertQuat = Quaternion.AngleAxis(180, Vector3.up);
        void UpdatePos(float curDistance)
        {
            var position = route.GetPositionByDistance(curDistance);
            // Facing is re-evaluated only when x changes by more than Mathf.Epsilon, so purely
            // vertical steps keep the current facing.
            if (Math.Abs(position.x - transform.position.x) > Mathf.Epsilon)
            {
                bool isDirBack = position.x - transform.position.x < 0;
                if (isDirBack != isInvDirection)
                {
                    // Example: facing forward (isInvDirection false) while the next position has a
                    // smaller x gives isDirBack true, so a 180 degree turn about the up axis is
                    // applied.
                    transform.rotation *= invertQuat;
                }
                isInvDirection = isDirBack;
            }
            transform.position = position;
        }

        public override void Continue()
        {
            // Re-reads the facing from the rotation, because other code may have set the rotation
            // while this movement was not updating.
            CheckRotation();
        }

        private void CheckRotation()
        {
            // A y angle above 90 degrees counts as facing back, matching the 0 and 180 degree
            // turns that UpdatePos applies.
            isInvDirection = transform.rotation.eulerAngles.y > 90;
        }

        public Vector3 GetCurrentPosition()
        {
            return route.GetPositionByDistance(distance);
        }
    }

    public float speed;

    protected Transform transform;

    public abstract void Restart();

    /// <summary>
    /// Returns whether the movement is still under way after this step.
    /// </summary>
    public abstract bool Update();

    public abstract void Continue();

    public Movement(Transform transform)
    {
        this.transform = transform;
    }
}
