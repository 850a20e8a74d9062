/*
 * One friend entry: user id and name, a leader Tenant, a friend flag, friend points and a float
 * cooldown. The constructor takes isFriend and friendPts before leaderMonster, which is not the
 * order the fields are declared in.
 */
namespace EldeVio.House
{
    public struct FriendData
    {
        public string userId;
        public string userName;
        public Tenant leaderMonster;
        public bool isFriend;
        public int friendPts;
        public float coolDown;

        public FriendData(string userId, string userName, bool isFriend, int friendPts, Tenant leaderMonster, float coolDown)
        {
            this.userId         = userId;
            this.userName       = userName;
            this.leaderMonster  = leaderMonster;
            this.isFriend       = isFriend;
            this.friendPts      = friendPts;
            this.coolDown       = coolDown;
        }
    }
}
