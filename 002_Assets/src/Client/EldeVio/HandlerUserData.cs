/*
 * Answers the user-data request with the running game's player once the daily present is received,
 * and builds the starting data for a new player. BuildUserData puts two random-unit tenants, a
 * fixed item stock, three of the local server's players, the master data's level-1 magic, welcome
 * presents and five empty rooms into one UserData. It reads LocalData.Players, LocalData.Master
 * and HandlerTutorialComplete.Tutorial, so those must be built before it runs. Tenant names carry
 * a random suffix, so no two builds are alike.
 */
using EldeVio;
using EldeVio.Request;
using EldeVio.House;
using EldeVio.Battle;
using Property = EldeVio.Battle.Property;
using UnityEngine;

namespace Connection.LocalServer
{
	public class HandlerUserData : HandlerGeneric<EldeVio.Request.UserData>
    {
		public override object Handle(EldeVio.Request.UserData request)
		{
			// today's present is in the mailbox the player reads
			HandlerDailyPresent.Receive();
			// LocalData.User is read only after HandlerDailyPresent.Receive, so anything that call
			// added is already in the answer.
			return request.BuildResponseData(LocalData.User);
		}

		/// <summary>
		/// builds a new player's data (LocalData.User keeps the running game's player)
		/// </summary>
		public static EldeVio.House.UserData BuildUserData(string id, string name)
		{
		EldeVio.Battle.House originalMaou = new EldeVio.Battle.House(new Property.Defense(100, 1), 100, 0.7f);
        // Both tenants take rarity rarety[0] and that rarity's level cap; their units come from
        // allyString[0] and [1], with random skin, weapon, type, element and stats from BuildUnit.
        Tenant[] tenants = new Tenant[2] {
					new Tenant(HandlerGameData.tenantIds [0], ""+"monster"+UnityEngine.Random.value, new Ally (
				2, 10, HandlerGameData.BuildUnit(HandlerGameData.allyString[0], HandlerGameData.unitAllySkins, HandlerGameData.weaponsID),
					HandlerGameData.rarety[0]), 1, 0, 50, "Ability description", LocalData.MaxLevel(HandlerGameData.rarety[0])),
					new Tenant(HandlerGameData.tenantIds [1], ""+"monster" + UnityEngine.Random.value , new Ally (
					2, 10, HandlerGameData.BuildUnit(HandlerGameData.allyString[1], HandlerGameData.unitAllySkins, HandlerGameData.weaponsID),
						HandlerGameData.rarety[0]), 1, 0, 50, "Ability description", LocalData.MaxLevel(HandlerGameData.rarety[0]))
			};
			// Each item pairs a key with a count, for example eleven stamina refills.
			Item[] items = new Item[]{ new Item(Item.UniqKey.StaminaRefill,11),new Item(Item.UniqKey.Gold,4),new Item(Item.UniqKey.TenantLevelUp,3),new Item(Item.UniqKey.EndlessTickets,2),new Item(Item.UniqKey.GachaTicket,1),new Item(Item.UniqKey.Thunderbolt,2),new Item(Item.UniqKey.Candy,2)};

			// a friend and two requests; the last player is a stranger whose leader may help in battle
			FriendData[] friends = new FriendData[] { LocalData.Players[0], LocalData.Players[1], LocalData.Players[2] };
			// Only the first of the three players is marked a friend; HandlerFriendList later
			// marks a player a friend only when its userId is found here with isFriend set.
			friends[0].isFriend = true;
			// Keeps only the master magic of level 1 and turns each into a battle Magic whose
			// attack is its damage. magics[0] becomes the selected magic below, so the master data
			// must hold at least one level-1 magic.
			EldeVio.Battle.Magic[] magics = System.Array.ConvertAll(System.Array.FindAll(LocalData.Master.magic, m => m.level == 1), m => new EldeVio.Battle.Magic(m.id, new Property.Attack(m.damage)));
			// Each welcome present gets a fresh id from LocalData.NewId; the fourth furniture id
			// is the one not already owned.
			EldeVio.House.PresentData[] presents = new EldeVio.House.PresentData[] {
				new EldeVio.House.PresentData(LocalData.NewId(), EldeVio.House.PresentData.PresentType.Furniture, HandlerGameData.furnitureID[3], 1, "Welcome", string.Empty),
				new EldeVio.House.PresentData(LocalData.NewId(), EldeVio.House.PresentData.PresentType.Item, "001", 2, "Welcome", string.Empty),
				new EldeVio.House.PresentData(LocalData.NewId(), EldeVio.House.PresentData.PresentType.Tenant, HandlerGameData.rarety[1], 1, "Welcome", string.Empty),
				new EldeVio.House.PresentData(LocalData.NewId(), EldeVio.House.PresentData.PresentType.Coins, "0", 500, "Welcome", string.Empty),
				new EldeVio.House.PresentData(LocalData.NewId(), EldeVio.House.PresentData.PresentType.Diamonds, "0", 3, "Welcome", string.Empty)
			};
			// The maou's house is the one built just above.
			Maou maou = new Maou(new Maou.Level(3, 122, 400), originalMaou, 11);
			// The team holds the two tenants' unit ids in the first two of its seven places. Quest
			// progress starts with one entry for questIDs[0]. The tutorial step is the first
			// tutorial's id, or null when there is none.
			EldeVio.House.UserData data = new EldeVio.House.UserData(id, name,140,15,maou,tenants,
				new Team(tenants:new string[]{tenants[0].ally.unit.id,tenants[1].ally.unit.id,null,null,null,null,null}),
				new QuestProgress[] {new QuestProgress(HandlerGameData.questIDs[0],100,2,12.213f)},new EndlessBattleProgress[]{},
				new EldeVio.House.Resources(234235,102340,2343,new EldeVio.House.Resources.Stamina(5,3005)),new FurnitureItem[] {new FurnitureItem ("edwdas",HandlerGameData.furnitureID[0]),new FurnitureItem("ert",HandlerGameData.furnitureID[1]),new FurnitureItem("yiy",HandlerGameData.furnitureID[2]) },new Room[]{
					new Room(new string[4]),new Room(new string[4]),new Room(new string[4]),new Room(new string[4]),new Room(new string[4])
				},friends,items,HandlerTutorialComplete.Tutorial.Length > 0 ? HandlerTutorialComplete.Tutorial[0].id : null,new UserMagic(magics,magics[0].id,50,0),
				presents,
				new AdClick[]{new AdClick(0, 50), new AdClick(0, 20)},default(EldeVio.House.SocialShare));
			return data;
		}
    }
}
