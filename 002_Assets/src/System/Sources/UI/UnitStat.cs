/*
 * Unit stats component that can be created on its own; Awake prepares font settings anchored at
 * the centre.
 */
using BriteVel;
using UnityEngine;
namespace Battle
{
    namespace GUI
    {
        public class UnitStat : MonoCachedGeneric<UnitStat>
        {
            EldeVio.Battle.Unit battleProperty;

			public static UnitStat Build()
			{
				// The object is named after the full type name, Battle.GUI.UnitStat.
				GameObject statContainer = new GameObject(typeof(UnitStat).ToString());
				UnitStat stat = statContainer.AddComponent<UnitStat>();

				return stat;
			}

            protected override void Awake()
            {
                base.Awake();

                var settings = new FontGenerator.Settings("a:0.0, h:0.0", 0.5f);

                settings.anchor = new Vector2(0.5f,0.5f);


            }
        }
    }

}
