/*
 * Turns raw screen input into per-update touch snapshots and broadcasts them to subscribers. The
 * static constructor of ScreenTouchManager creates the publisher, registers a manager instance
 * with a MonoProxyUpdate proxy kept alive across scene loads, and picks a mouse or finger operator
 * by platform. On each proxy event the manager drains the operator and sends every ScreenTouchData
 * it returns. ScreenTouchData keeps the full touch array but indexes only the slots whose phase is
 * not None.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace BriteVel.Input
{
    public struct ScreenTouchData
    {
        /// <summary>
        /// Shared by all snapshots; the static constructor sets it to 5, and a new value only
        /// affects snapshots built afterwards.
        /// </summary>
        public static int MaxFingerCount { get; set; }
        public int TouchCount { get; private set; }

        /// <summary>
        /// Valid indices run from 0 to TouchCount - 1. For phases [None, Began, None, Moved],
        /// activeFingerIndex is [1, 3, 0, 0] and TouchCount is 2, so this[1] returns touches[3].
        /// </summary>
        public ScreenTouch this[int value]
        {
            get { return touches[activeFingerIndex[value]]; }
        }

        private ScreenTouch[] touches;
        private byte[] activeFingerIndex;

        public ScreenTouchData(ScreenTouch[] touches)
        {
            TouchCount = 0;

            this.touches = touches;

            // Sized to the whole array, but only the first TouchCount entries are filled; the rest
            // stay zero.
            activeFingerIndex = new byte[touches.Length];

            // Slots at or beyond MaxFingerCount are never scanned, even if they are active.
            for (int i = 0, count = Mathf.Min(MaxFingerCount, touches.Length); i < count; i++)
            {
                if (touches[i].Phase == ScreenTouchPhase.None)
                    continue;

                activeFingerIndex[TouchCount] = (byte)i;

                TouchCount++;
            }
        }

        static ScreenTouchData()
        {
            MaxFingerCount = 5;
        }
    }

    public struct ScreenTouch
    {
        /// <summary>
        /// NextTouchID increments before returning, so the first id is int.MinValue + 2, and
        /// UNDEFINED_ID (int.MinValue) is not produced before the counter wraps.
        /// </summary>
        private static int touchIdGenerator = -2147483647;
        public static int NextTouchID
        {
            get
            {
                touchIdGenerator++;

                return touchIdGenerator;
            }
        }

        public int UniqID { get; private set; }

        public float TimeDelta { get; private set; }
        public float TimeElapsed { get; private set; }

        public ScreenTouchPhase Phase { get; private set; }

        public Vector2 PositionStart { get; private set; }
        public Vector2 Position { get; private set; }
        public Vector2 PositionDelta { get; private set; }

        public Vector2 PositionDeltaFromStart { get { return Position - PositionStart; } }

        public int TapCount { get; private set; }

        public const int UNDEFINED_ID = int.MinValue;

        /// <summary>
        /// Copies every value from the earlier touch except the phase, and takes a fresh UniqID, so
        /// the derived touch never shares the earlier touch's id.
        /// </summary>
        public ScreenTouch(ScreenTouch ancestorScreenTouch, ScreenTouchPhase phase)
        {
            UniqID = NextTouchID;

            Phase = phase;

            TapCount = ancestorScreenTouch.TapCount;

            TimeDelta = ancestorScreenTouch.TimeDelta;
            TimeElapsed = ancestorScreenTouch.TimeElapsed;

            PositionStart = ancestorScreenTouch.PositionStart;
            Position = ancestorScreenTouch.Position;
            PositionDelta = ancestorScreenTouch.PositionDelta;
        }

        public ScreenTouch(
            int uniqId,
            ScreenTouchPhase phase,
            Vector2 startPosition,
            Vector2 position,
            Vector2 deltaPosition,

            float timeElapsed,
            float deltaTime,

            int tapCount)
        {
            UniqID = uniqId;

            Phase = ScreenTouchPhase.None;

            TapCount = tapCount;

            TimeDelta = deltaTime;
            TimeElapsed = timeElapsed;
            Phase = phase;

            PositionStart = startPosition;
            Position = position;
            PositionDelta = deltaPosition;
        }
    }

    public class ScreenTouchManager : IMonoProxyListener
    {
        /// <summary>
        /// Private, so the static constructor creates the only listener instance.
        /// </summary>
        private ScreenTouchManager() { }

        static ScreenTouchManager()
        {
            publisherRaw = new PublisherMass<ScreenTouchData>();

            UnityEngine.Object.DontDestroyOnLoad(MonoProxy.Build<MonoProxyUpdate>(new ScreenTouchManager()));

            // Desktop and editor platforms read the mouse, and every other platform reads fingers.
            // SetScreenOperator can replace this choice later.
            switch (Application.platform)
            {
                case RuntimePlatform.OSXEditor:
                case RuntimePlatform.OSXPlayer:
                case RuntimePlatform.WindowsPlayer:
                case RuntimePlatform.OSXWebPlayer:
                case RuntimePlatform.WindowsWebPlayer:
                case RuntimePlatform.WindowsEditor:
                case RuntimePlatform.LinuxPlayer:
                    screenOperator = new ScreenTouchOperatorMouse();
                    break;
                default:
                    screenOperator = new ScreenTouchOperatorFinger();
                    break;
            }
        }

        private static PublisherMass<ScreenTouchData> publisherRaw;
        private static IScreenTouchOperator screenOperator;

        void IMonoProxyListener.ProxyEvent(MonoEvent monoEvent)
        {
            // Loops until the operator reports no more data, so subscribers may receive several
            // snapshots during a single proxy event.
            while (screenOperator.InputDataAvalible())
            {
                publisherRaw.Send(screenOperator.GetInputData());
            }
        }

        public static void Subscribe<E>(ISubscriber<ScreenTouchData, E> subscriber, E eventID)
        {
            publisherRaw.Add(subscriber, eventID);
        }

        public static void Subscribe(ISubscriberDataOnly<ScreenTouchData> subscriber)
        {
            publisherRaw.Add(subscriber);
        }

        /// <summary>
        /// Takes an object so it can remove subscribers of either kind.
        /// </summary>
        public static void UnSubscribe(object subscriber)
        {
            publisherRaw.Remove(subscriber);
        }

        public static void Clear()
        {
            publisherRaw.Clear();
        }

        /// <summary>
        /// ProxyEvent calls the operator without a null check, so a null operator makes the next
        /// event throw.
        /// </summary>
        public static void SetScreenOperator(IScreenTouchOperator inputScreenOperator)
        {
            screenOperator = inputScreenOperator;
        }
    }
}
