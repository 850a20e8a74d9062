using UnityEngine;
using Xunit;

// The engine stand-in and the game keep static state: the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    // Runs the engine stand-in's frame loop, as the Unity player would.
    public static class Frames
    {
        public const float Delta = 1f / 30f;

        public static void Run(float seconds)
        {
            for (float t = 0f; t < seconds; t += Delta)
            {
                PlayerLoop.Step(Delta);
            }
        }
    }
}
