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
		EldeVio.Battle.House originalMaou = new EldeVio.Battle.House(new Property.Defense(100, 1), 100, 0.7f);
        Tenant[] tenants = new Tenant[2] {
					new Tenant(HandlerGameData.tenantIds [0], ""+"monster"+UnityEngine.Random.value, new Ally (
				2, 10, new Unit
				( 
					HandlerGameData.allyString[0],
				    HandlerGameData.unitAllySkins[0],
				    HandlerGameData.weaponsID[0],
					Unit.Type.Meele, 
					new Unit.Performance(),
						new Property.Attack(),
						new Property.Defense(),
						Property.Element.Fire,
					Unit.Rank.Normal), 
					HandlerGameData.rarety[0]), 31, 11, 2, "Ability description", 0),
					new Tenant(HandlerGameData.tenantIds [0], ""+"monster" + UnityEngine.Random.value , new Ally (
					2, 10, new Unit
					(
				    	HandlerGameData.allyString[1],   
				         HandlerGameData.unitAllySkins[1],
				        HandlerGameData.weaponsID[1],
						Unit.Type.Meele, 
						new Unit.Performance(),
						new Property.Attack(),
						new Property.Defense(),
						Property.Element.Water,
						Unit.Rank.Normal),
						HandlerGameData.rarety[0]), 150, 11, 2, "Ability description", 0)
			};
			Item[] items = new Item[2]{ new Item(Item.UniqKey.StaminaRefill,11),new Item(Item.UniqKey.Gold,4)};

			FriendData[] friends = new FriendData[1]{
				 new FriendData("sdad","hghfh",true,5,new Tenant ("sdasdsdasfx","monster"+UnityEngine.Random.value, new Ally (
						2, 10, new Unit
						(
							"safsdlllll",  
					    	HandlerGameData.unitAllySkins[0],
					   	HandlerGameData.weaponsID[0],
						Unit.Type.Meele,
						new Unit.Performance(),
						new Property.Attack(),
						new Property.Defense(),
						Property.Element.Fire,
						Unit.Rank.Normal),
						HandlerGameData.rarety[0]), 31, 11, 2, "Ability description", 0) ,0f)
							};
			Maou maou = new Maou(new Maou.Level(3, 122, 400), originalMaou, 11);
			EldeVio.House.UserData data = new EldeVio.House.UserData("sdsfsgdf", "userName",140,15,maou,tenants,
				new Team(tenants:new string[]{tenants[0].ally.unit.id,null,null,null,null,null,null}),
				new QuestProgress[] {new QuestProgress(HandlerGameData.questIDs[0],100,2,12.213f)},new EndlessBattleProgress[]{},
				new EldeVio.House.Resources(234235,102340,2343,new EldeVio.House.Resources.Stamina(5,3005)),new FurnitureItem[] {new FurnitureItem ("edwdas",HandlerGameData.furnitureID[0]),new FurnitureItem("ert",HandlerGameData.furnitureID[1]),new FurnitureItem("yiy",HandlerGameData.furnitureID[2]) },new Room[]{
					new Room(new string[4]),new Room(new string[4]),new Room(new string[4]),new Room(new string[4]),new Room(new string[4])
				},friends,items,null,new UserMagic(new EldeVio.Battle.Magic[0],"35",3,0),
				new EldeVio.House.PresentData[]{},
				new AdClick[]{},default(EldeVio.House.SocialShare));
			return request.BuildResponseData(data);
		}
    }
}
