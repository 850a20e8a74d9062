// The house scene's part for the hotel: tenants, selling, fusion, rooms and furniture.
using UnityEngine;

namespace Play
{
    public static partial class Scenes
    {
        static partial void HouseHotel()
        {
        }
    }
}
