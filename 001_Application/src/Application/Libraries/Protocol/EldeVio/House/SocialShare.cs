/*
 * Holds one float cooldown, FBCooldown, set by the constructor.
 */
namespace EldeVio.House
{
    public struct SocialShare
    {
        public float FBCooldown;

        public SocialShare(float fbCooldonwn)
        {
            FBCooldown = fbCooldonwn;
        }
    }
}
