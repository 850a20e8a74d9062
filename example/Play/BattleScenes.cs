// The battle scenes of the scene table ("Battle" and the quest and endless scenes loaded over it).
using UnityEngine;

namespace Play
{
    public static partial class Scenes
    {
        static void RegisterBattle()
        {
            PlayerLoop.Scenes["Battle"] = () => { };
            PlayerLoop.Scenes["BattleQuest"] = () => { };
            PlayerLoop.Scenes["BattleEndless"] = () => { };
        }
    }
}
