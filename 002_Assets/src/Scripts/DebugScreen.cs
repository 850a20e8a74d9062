/*
 * A singleton debug screen whose Mono proxy is marked DontDestroyOnLoad when the singleton is
 * constructed, so it outlives the scene that created it. ProxyEvent passes each event to the base
 * class first, then switches on it.
 */
using UnityEngine;
using BriteVel;

namespace BriteVel
{
    public class DebugScreen : MonoSingleton<DebugScreen, DebugScreen.Mono>
    {
        protected override void Constructor()
        {
            base.Constructor();
            // Only the proxy is kept across loads; this is done once, in the constructor.
            UnityEngine.Object.DontDestroyOnLoad(monoProxy);


        }

        public override void ProxyEvent(MonoEvent monoEvent)
        {
            base.ProxyEvent(monoEvent);
            switch (monoEvent)
            {
                case MonoEvent.Update:

                    break;
                default:
                    break;
            }
        }

        protected override void MonoSingletonClear()
        {

        }

        public class Mono : MonoProxyUpdate
        {
            void Awake()
            {

            }



        }


    }
}
