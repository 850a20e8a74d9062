/*
 * A pooled loot bag that drops with a bouncing animation and is collected by a tap, by an ally
 * walking into it, or by a timer. Each activation is announced to static global subscribers, and
 * collection is sent to per-bag subscribers before the bag goes back through Acquire. The ally
 * search finds no one until IsTapable(true) swaps in a radius search; IsTapable(false) disables
 * the component so Update stops checking.
 */
using UnityEngine;
using BriteVel;
using Battle;

[RequireComponent(typeof(ScreenButton))]
public class DropBag : PoolItemDictionary<DropBag.Type, DropBag>
{
    //---------------------------------
    public enum Events
    {
        Collected = 0
    }

    public enum Type
    {
        Normal = 0,
        Good
    }

    //---------------------------------
    [SerializeField]
    private Type key = 0;

    [SerializeField]
    [HideInInspector]
    private ScreenButton scrBtn = null;

    /// <summary>
    /// Per-bag Collected subscribers, cleared on every deactivation.
    /// </summary>
    private PublisherMass<Events> localPublisher = new PublisherMass<Events>();

    /// <summary>
    /// Set to a search that finds no one on Awake, so Update has something to query before
    /// IsTapable(true).
    /// </summary>
    protected OpponentSearch<UnitAlly> opponentSearch;

    //---------------------------------
    private static PublisherMass<DropBag> globalPublisher = new PublisherMass<DropBag>();

    public static void SubscribeDataOnly(ISubscriberDataOnly<DropBag> subscriber)
    {
        globalPublisher.Add(subscriber);
    }

    public static void UnSubscribeDataOnly(ISubscriberDataOnly<DropBag> subscriber)
    {
        globalPublisher.Remove(subscriber);
    }

    //---------------------------------
    public void Subscribe<E>(ISubscriber<Events, E> subscriber, E eventData) 
    {
        localPublisher.Add(subscriber, eventData);
    }

    public void IsTapable(bool value)
    {
        scrBtn.Activate(value);
        this.enabled = value;

        if (value)
        {
            // Radius 0.25 around a point 1 above the bag; each enabling call creates a new search.
            opponentSearch = new Battle.OpponentSearch.Radius<UnitAlly>(ConflictSideAlly.layer, this.selfTransform, new Vector2(0f, 1f), 0.25f);
        }
    }

    private void Update()
    {
        if (opponentSearch.IsInRange())
        {
            Collect();
        }
    }

    //-------------------------------------------------------------------
    public override DropBag.Type Key 
    { 
        get => key;
        protected set => key = value; 
    }

    protected override void PoolEventInternal(PoolEvent poolEvent)
    {
        switch (poolEvent)
        {
            case PoolEvent.PoolDestroyed:
                {
                    // Global subscribers outlive single bags and are dropped only when the pool
                    // itself is destroyed.
                    globalPublisher.Clear();
                    break;
                }

            case PoolEvent.Awake:
                {
                    scrBtn = gameObject.GetComponent<ScreenButton>();
                    scrBtn.SubscribeOnClick(Collect);

                    opponentSearch = new Battle.OpponentSearch.None<UnitAlly>();
                    break;
                }

            case PoolEvent.Activated:
                {
                    // Each activation hands the bag to global subscribers, which can then
                    // subscribe to its Collected event.
                    globalPublisher.Send(this);
                    break;
                }

            case PoolEvent.Deactivated:
                {
                    localPublisher.Clear();
                    break;
                }
        }
    }

    public void AutoCollect()
    {
        // Collects after 3 seconds unless it was collected earlier, since Collect stops all
        // coroutines.
        StartCoroutine(CollectTimeOut());
    }

    private System.Collections.IEnumerator CollectTimeOut()
    {
        yield return new WaitForSeconds(3f);
        Collect();
    }

    public void Drop(Vector3 pos)
    {
        StartCoroutine(DropAnim(pos));
    }

    /// <summary>
    /// Runs for about one second at speed 1. x eases from 0 to maxX along a quarter sine, and y
    /// makes three arcs that touch the ground at time 1/3, 2/3 and 1. Height starts at 2 and drops
    /// to a third at each touch, so the arcs peak at 2, about 0.67 and about 0.22.
    /// </summary>
    private System.Collections.IEnumerator DropAnim(Vector3 origin)
    {
        float time = 0f;
        int bounceNum = 0;

        float height = 2f;
        float speed = 1f;

        float maxX = Random.Range(-1f, 1f);

        selfTransform.position = origin;

        while (true)
        {
            if (time <= 1f)
            {
                switch (bounceNum)
                {
                    case 0:
                        {
                            if (time >= 0.3333f)
                            {
                                bounceNum = 1;
                                height *= 0.3333f;
                            }
                            break;
                        }

                    case 1:
                        {
                            if (time >= 0.6666666f)
                            {
                                bounceNum = 2;
                                height *= 0.3333f;
                            }
                            break;
                        }
                }

                float x = Mathf.Abs(Mathf.Sin(time * Mathf.PI * 0.5f)) * maxX;
                float y = Mathf.Abs(Mathf.Sin(time * Mathf.PI * 3f)) * height;

                selfTransform.position = origin + new Vector3(x, y);
            }
            else
            {
                break;
            }

            time += Time.deltaTime * speed;
            yield return null;
        }

        // Snaps to the landing point, since the last drawn frame usually stops short of time 1.
        selfTransform.position = origin + new Vector3(maxX, 0f);

    }


    //---------------------------------
    private void Collect()
    {
        // The button is switched off first, then Collected is sent while subscribers are still
        // registered; the Deactivated event clears them.
        scrBtn.Activate(false);
        localPublisher.Send(Events.Collected);

        Acquire();
        // This also cancels a pending auto-collect timer and an unfinished drop animation.
        StopAllCoroutines();
    }

}
