// The house scene's part for the social jobs: friends, daily present, mailbox, news, rate us, prize wheel, ads.
using UnityEngine;

namespace Play
{
    public static partial class Scenes
    {
        static partial void HouseSocial()
        {
        }
    }
}
