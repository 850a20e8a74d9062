/*
 * Finds the nearest opponent component of type T among 2D colliders on one physics layer and turns
 * the searching transform to face it. Box and Radius each query Physics2D in their own shape, turn
 * the layer index into a mask, and pass the hits to CheckOpponent. CheckOpponent sorts the hits by
 * distance and keeps the first acceptable one. GetOpponent returns the component stored by the
 * last check, so call IsInRange first. None reports nothing in range and returns no opponent.
 */
using System;
using UnityEngine;
using Battle;
using BriteVel;
using System.Runtime.CompilerServices;

namespace Battle.OpponentSearch
{
    public abstract class ByLayer<T> : OpponentSearch<T> where T : MonoCached
    {
        protected int opponentLayer;

        public ByLayer(int opponentLayer)
        {
            this.opponentLayer = opponentLayer;
        }
    }

    public class None<T> : OpponentSearch<T> where T : MonoCached
    {
        public None() : base()
        {
        }

        public override bool IsInRange()
        {
            return false;
        }

        public override T GetOpponent()
        {
            return null;
        }
    }

    public abstract class Movable<T> : ByLayer<T> where T : MonoCached
    {
        protected Transform transform;

        private T opponent;

        public Movable(int opponentLayer, Transform transform) : base(opponentLayer)
        {
            this.transform = transform;
        }

        protected bool CheckOpponent(Collider2D[] raycastHitCollider)
        {
            // No search runs while isActive is false, so the method returns false without touching
            // the stored opponent.
            if (raycastHitCollider != null && isActive)
            {
                Vector3 unitPos = transform.position;
                // The sort uses squared distance to avoid square roots and puts the nearest hit
                // first. For hits 1 and 3 units away, the keys are 1 and 9.
                Array.Sort(raycastHitCollider, (a, b) =>
                {
                    float distA = (a.transform.position - unitPos).sqrMagnitude;
                    float distB = (b.transform.position - unitPos).sqrMagnitude;

                    if (distA > distB)
                        return 1;
                    else if (distA < distB)
                        return -1;
                    else
                        return 0;
                });

                for (int i = 0; i < raycastHitCollider.Length; i++)
                {
                    // The field is overwritten for every candidate, including skipped ones, so
                    // GetOpponent is only meaningful after a true result.
                    opponent = raycastHitCollider[i].GetComponent<T>();
                    // A candidate is skipped if it has no T component, if a target is set and this
                    // is a different one, or if it equals ignore.
                    if (opponent == null ||
                        target != null && target != opponent ||
                        ignore != null && ignore == opponent)
                    {
                        continue;
                    }

                    Vector2 rot = (Vector2)(opponent.Position - transform.position);
                    // An opponent to the left (negative x) gets a 180 degree turn about Y;
                    // otherwise the rotation is reset to face right.
                    if (rot.x < 0)
                    {
                        transform.rotation = Quaternion.AngleAxis(180, Vector3.up);
                    }
                    else
                    {
                        transform.rotation = Quaternion.AngleAxis(0, Vector3.up);
                    }

                    return true;
                }
            }

            return false;
        }

        public override T GetOpponent()
        {
            return opponent;
        }
    }

    public class Box<T> : Movable<T> where T : MonoCached
    {
        private Vector2 min;
        private Vector2 max;

        public Box(int opponentLayer, Transform transform, Vector2 areaMin, Vector2 areaMax) : base(opponentLayer, transform)
        {
            this.min = areaMin;
            this.max = areaMax;
        }

        public override bool IsInRange()
        {
            // The corners are transformed into world space, so the box follows the unit's position
            // and its left/right flip.
            Vector2 areaMax = transform.TransformPoint(max);
            Vector2 areaMin = transform.TransformPoint(min);
            // Shifting by the layer index builds a single-layer mask; for example, layer 8 gives
            // 256.
            Collider2D[] collider2D = Physics2D.OverlapAreaAll(areaMin, areaMax, 1 << opponentLayer);
            return CheckOpponent(collider2D);
        }
    }

    public class Radius<T> : Movable<T> where T : MonoCached
    {
        Vector2 offset;
        float radius;

        public Radius(int opponentLayer, Transform transform, Vector2 offset, float radius) : base(opponentLayer, transform)
        {
            this.offset = offset;
            this.radius = radius;
        }

        public void SetRadius(float value)
        {
            radius = value;
        }

        public override bool IsInRange()
        {
            // The offset is in local space, so the circle centre mirrors when the unit turns
            // around.
            Vector3 unitWaistPosition = transform.TransformPoint(offset);
            Collider2D[] unitHitCollider = Physics2D.OverlapCircleAll(unitWaistPosition, radius, 1 << opponentLayer);
            return CheckOpponent(unitHitCollider);
        }
    }
}
