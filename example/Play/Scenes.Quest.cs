// The house scene's part for the way to the battles: the map, stage confirmation, helper selection, daily and endless battles.
using UnityEngine;

namespace Play
{
    public static partial class Scenes
    {
        static partial void HouseQuest()
        {
        }
    }
}
