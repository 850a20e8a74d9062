using EldeVio;
using EldeVio.Request;
using EldeVio.House;
using EldeVio.Battle;
using UnityEngine;

namespace Connection.LocalServer
{
	public class HandlerUserData : HandlerGeneric<EldeVio.Request.UserData>
    {
		public override object Handle(EldeVio.Request.UserData request)
		{
		EldeVio.Battle.House originalMaou = new EldeVio.Battle.House(defense: new Property.Defense(100, 1), maxHP: 100, resurrectRate: 0.7f);
        Tenant[] tenants = new Tenant[2] {
					new Tenant(HandlerGameData.tenantIds [0], ""+"monster"+UnityEngine.Random.value, new Ally (
				loadTime: 2, 
				cooldown: 10,
				unit: new Unit
				( 
					id: HandlerGameData.allyString[0],
				    skin:HandlerGameData.unitAllySkins[0],
				    weapon: HandlerGameData.weaponsID[0],
					type: Unit.Type.Fighter, 
					performance: new Unit.Performance(),
						attack: new Property.Attack(),
						defense: new Property.Defense(),
						element: Property.Element.Fire,
					rank: Unit.Rank.E), 
					rarety:HandlerGameData.rarety[0]), cost: 2,level:31,experience:11,ability:"Ability description",number:0),
					new Tenant(HandlerGameData.tenantIds [0], ""+"monster" + UnityEngine.Random.value , new Ally (
					loadTime: 2, 
					cooldown: 10,
					unit: new Unit
					(
				    	id: HandlerGameData.allyString[1],   
				         skin:HandlerGameData.unitAllySkins[1],
				        weapon:HandlerGameData.weaponsID[1],
						type: Unit.Type.Fighter, 
						performance: new Unit.Performance(),
						attack: new Property.Attack(),
						defense: new Property.Defense(),
						element: Property.Element.Water,
						rank: Unit.Rank.E),
						rarety:HandlerGameData.rarety[0]), cost: 2,level:150,experience:11,ability:"Ability description",number:0)
			};
			Item[] items = new Item[2]{ new Item(Item.UniqKey.GEM,11),new Item(Item.UniqKey.GOLD,4)};

			FriendData[] friends = new FriendData[1]{
				 new FriendData("sdad","hghfh",true,5,new Tenant ("sdasdsdasfx","monster"+UnityEngine.Random.value, new Ally (
						loadTime: 2, 
						cooldown: 10,
						unit: new Unit
						(
							id: "safsdlllll",  
					    	skin:HandlerGameData.unitAllySkins[0],
					   	weapon:HandlerGameData.weaponsID[0],
						type: Unit.Type.Fighter,
						performance: new Unit.Performance(),
						attack: new Property.Attack(),
						defense: new Property.Defense(),
						element: Property.Element.Fire,
						rank: Unit.Rank.E),
						rarety:HandlerGameData.rarety[0]), cost: 2,level:31,experience:11,ability:"Ability description",number:0) ,0f)
							};
			Maou maou = new Maou(new Maou.Level(3, 122, 400), originalMaou, 11);
			EldeVio.House.UserData data = new EldeVio.House.UserData("sdsfsgdf", "userName",140,15,maou,tenants,
				new Team(tenants:new string[]{tenants[0].ally.unit.id,null,null,null,null,null,null}),
				new QuestProgress[] {new QuestProgress(HandlerGameData.questIDs[0],100,2,12.213f)},new EndlessBattleProgress[]{},
				new EldeVio.House.Resources(234235,102340,2343,new EldeVio.House.Resources.Stamina(5,3005)),new FurnitureItem[] {new FurnitureItem ("edwdas",HandlerGameData.furnitureID[0]),new FurnitureItem("ert",HandlerGameData.furnitureID[1]),new FurnitureItem("yiy",HandlerGameData.furnitureID[2]) },new Room[]{
					new Room(new string[4]),new Room(new string[4]),new Room(new string[4]),new Room(new string[4]),new Room(new string[4])
				},friends,items,null,new UserMagic(new EldeVio.Battle.Magic[0],"35",3,0),
				new PresentData[]{},
				new AdClick[]{},default(EldeVio.House.SocialShare));
			return request.BuildResponseData(data);
		}
    }
}
