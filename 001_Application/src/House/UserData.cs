/*
 * Holds the whole player state sent in reply to Request.UserData: profile, maou, tenants and team,
 * quest and endless progress, resources, furniture and rooms, friends, items, magic, presents, ad
 * clicks and social share.
 */
using EldeVio.Battle;

namespace EldeVio.House
{
    public struct UserData
    {
        public string id;
        public string name;
        public int exp;
        /// <summary>
        /// House recovery time property could effect on this number
        /// </summary>
        public int maxTenant;
        /// <summary>
        /// Maou is a class and the arrays are references, so copying this struct still shares them;
        /// Maou.Clone gives a separate maou.
        /// </summary>
        public Maou maou;
        public Team team;
        public Tenant[] tenats;
        public QuestProgress[] questsProgress;
        public EndlessBattleProgress[] endlessProgress;
        public Resources resources;
        public FurnitureItem[] furniture;
        public Room[] rooms;
        public FriendData[] friends;
        public Item[] items;
        public string tutorialId;
        public UserMagic userMagic;
        public PresentData[] presentData;

        /// <summary>
        /// for updating ad timer and max clicks per day
        /// </summary>
        public AdClick[] adClick;

        public SocialShare socialShare;

        /// <summary>
        /// Parameters mostly match fields, but tutorialID fills tutorialId, present fills
        /// presentData and share fills socialShare.
        /// </summary>
        public UserData(string id, string name, int exp, int maxTenant, Maou maou, Tenant[] tenats, Team team,
                        QuestProgress[] questsProgress, EndlessBattleProgress[] endlessProgress, Resources resources, FurnitureItem[] furniture, Room[] rooms, FriendData[] friends,
                        Item[] items, string tutorialID, UserMagic userMagic, PresentData[] present, AdClick[] adClick, SocialShare share)
        {
            this.name = name;
            this.id = id;
            this.exp = exp;
            this.maxTenant = maxTenant;
            this.team = team;
            this.maou = maou;
            this.tenats = tenats;
            this.questsProgress = questsProgress;
            this.resources = resources;
            this.furniture = furniture;
            this.rooms = rooms;
            this.friends = friends;
            this.items = items;
            this.tutorialId = tutorialID;
            this.userMagic = userMagic;
            this.presentData = present;
            this.endlessProgress = endlessProgress;

            this.adClick = adClick;
            this.socialShare = share;
        }
    }
}
