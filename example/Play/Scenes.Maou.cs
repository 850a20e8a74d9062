// The house scene's part for the maou's jobs: gacha, diamond shop, stamina, magic, items, settings and language.
using UnityEngine;

namespace Play
{
    public static partial class Scenes
    {
        static partial void HouseMaou()
        {
        }
    }
}
