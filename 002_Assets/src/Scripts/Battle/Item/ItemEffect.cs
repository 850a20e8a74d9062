using UnityEngine;
using BriteVel;

namespace Battle
{
    // A pooled visual effect of a battle item, keyed by a number the item assigns to its prefab.
    public class ItemEffect : PoolItemDictionary<int, ItemEffect>
    {
        public const float Z_OFFSET = -0.1f;

        static int lastKey;

        [SerializeField]
        int key;

        [SerializeField]
        AnimationWrapper anim;

        public override int Key
        {
            get { return key; }
            protected set { key = value; }
        }

        public int AssignUniqKey()
        {
            key = ++lastKey;
            return key;
        }

        public void SetBufferSize(int size)
        {
            bufferSize = size;
        }

        // Plays the effect's animation; the effect goes back to its pool when the animation ends.
        public void Play()
        {
            anim.Play(0, null, () =>
            {
                Acquire();
            });
        }

        public virtual void StickTo(UnitBase unit, bool onTop)
        {
            if (onTop)
            {
                unit.AddChildToAnchorPointAboveHead(selfTransform, Z_OFFSET);
            }
            else
            {
                unit.AddChildToAnchorPoint(this, Z_OFFSET);
            }
        }

        protected override void PoolEventInternal(PoolEvent poolEvent)
        {
            switch (poolEvent)
            {
                case PoolEvent.Prefab:
                    if (anim == null) anim = GetComponent<AnimationWrapper>();
                    break;
            }
        }
    }
}
