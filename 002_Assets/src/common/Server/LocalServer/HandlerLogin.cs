/*
 * Login always succeeds. HandlerGameData serves the local server's master data, and BuildGameData
 * builds it: random enemy units and one fixed tutorial enemy, quests on a single map, weapons,
 * furniture, gachas, a tenant level table, item, magic and tip lists. BuildUnit makes the random
 * units that the user, friend and ally builders also use, and the static id and skin tables are
 * shared with those handlers.
 */
using System;
using EldeVio;
using EldeVio.Request;
using EldeVio.House;
using EldeVio.Battle;
using Property = EldeVio.Battle.Property;
using EldeVio.Client;
using UnityEngine;

namespace Connection.LocalServer
{
	/// <summary>
	/// inherits  Handler handles login request
	/// </summary>
	public class HandlerLogin : HandlerGeneric<EldeVio.Request.Login>
	{
		/// <summary>
		/// handles  Login request
		/// </summary>
		public override object Handle(EldeVio.Request.Login request)
		{
			// Any login request gets true.
			return request.BuildResponseData(new EldeVio.Request.Login.Result(true));
		}
	}

    public class HandlerGameData : HandlerGeneric<EldeVio.Request.GameData>
	{
		/// <summary>
		/// Reset to 0 by every BuildGameData and raised once for each enemy, so enemy ids run "0"
		/// to "7" and the tutorial enemy is "8".
		/// </summary>
		public static int unitIDEnemy = 0;
		public static int unitIDAlly = 0;

		/// <summary>
		/// BuildPlayers alternates between these two ids with i % 2.
		/// </summary>
		public static string[] tenantIds = new string[] {"001","002"};
		public static string[] allyString = new string[] { "00100", "00201", "00302", "00412", "00512", "00510", "00622", "00722" };

        public static readonly string[] unitAllySkins = new string[] { "m0171", "m0160", "m0162", "m0171" };

        public static readonly string[] questIDs = new string[] { "0101", "0102", "0103", "0104", "0105" };

		/// <summary>
		/// Index 0 is the friend gacha's and the starting tenants' rarity, and index 1 is every
		/// other gacha's. The level table has five levels for each.
		/// </summary>
		public static readonly string[] rarety = new string[] { "1", "2" };

        public static readonly string[] weaponsID = new string[] { "001", "002" };
        public static readonly string[] weaponsTypes = new string[] { "0", "1" };
		public static readonly string[] weaponsSkins = new string[] { "w003", "w004" };

        /// <summary>
        /// A new player owns the first three of these and receives the fourth as a welcome present.
        /// </summary>
        public static readonly string[] furnitureID = new string[] { "0101", "0203", "0204", "0205" };
		public static readonly string[] furnitureSkin = new string[] {"f001","f002", "f003", "f004"};

		/// <summary>
		/// handles  GameData request: the local server's master data
		/// </summary>
		public override object Handle(EldeVio.Request.GameData request)
		{
			return request.BuildResponseData(new EldeVio.Request.GameData.GameDataZip(LocalData.Master));
		}

		/// <summary>
		/// builds the master data once for the running game (LocalData.Master)
		/// </summary>
		public static EldeVio.Client.GameData BuildGameData()
		{
			string[] unitEnemySkins = new string[] {"e0010","e0011","e0012","e0020"};
			unitIDEnemy = 0;

			//Enemy ally units
	        Unit[] allyUnitsA = new Unit[8];
			// Eight random enemy units, with ids taken from the counter.
			for (int i = 0; i < allyUnitsA.Length; i++) 
			{
				Unit ally =  BuildUnit(unitIDEnemy.ToString(), unitEnemySkins, weaponsID);
	            allyUnitsA[i] = ally;
				unitIDEnemy++;
			}

			// the tutorial quest's enemy: slow and weak, the same each run, so that the guided first battle can be won
			Array.Resize(ref allyUnitsA, allyUnitsA.Length + 1);
			// Added after the loop, so its id is the counter's next value.
			Unit tutorialEnemy = allyUnitsA[allyUnitsA.Length - 1] = new Unit(unitIDEnemy.ToString(), unitEnemySkins[0], weaponsID[0], Unit.Type.Meele, new Unit.Performance(1, 0.5f, 1), new Property.Attack(10), new Property.Defense(50, 0), Property.Element.Fire, Unit.Rank.Normal);

			//Quests
			Quest[] quests = new Quest[] {
				new Quest(House.UserDataQuestProgress.TUTORIAL_QUEST_ID, null, 0, new string[] { tutorialEnemy.id }, 0, 4, "tutorial", "blabla", "blabla", "blablaCleared", new Quest.Reward(0, 100, 50), new Quest.Reward(0, 50, 20)),   // the first tutorial's battle, on the map while it runs
				new Quest(questIDs[0], null, 0, new string[] { allyUnitsA[0].id, allyUnitsA[1].id, allyUnitsA[2].id }, 1, 4, "blalba", "blabla", "blabla", "blablaCleared", new Quest.Reward(1, 100, 50), new Quest.Reward(0, 50, 20)),
				new Quest(questIDs[1], null, 0, new string[] { allyUnitsA[0].id, allyUnitsA[1].id, allyUnitsA[2].id }, 2, 4, "blalba2", "blabla2", "blabla2", "blablaCleared", new Quest.Reward(1, 150, 60), new Quest.Reward(0, 70, 30)),
				new Quest(questIDs[2], questIDs[1], 0, new string[] { allyUnitsA[0].id, allyUnitsA[1].id, allyUnitsA[2].id }, 1, 4, "blalba", "blabla", "blabla", "blablaCleared", new Quest.Reward(1, 100, 50), new Quest.Reward(0, 50, 20)),
				new Quest(questIDs[3], questIDs[2], 0, new string[] { allyUnitsA[0].id, allyUnitsA[1].id, allyUnitsA[2].id }, 1, 4, "blalba", "blabla", "blabla", "blablaCleared", new Quest.Reward(1, 100, 50), new Quest.Reward(0, 50, 20)),
				new Quest(questIDs[4], questIDs[3], 0, new string[] { allyUnitsA[0].id, allyUnitsA[1].id, allyUnitsA[2].id }, 1, 4, "blalba", "blabla", "blabla", "blablaCleared", new Quest.Reward(1, 100, 50), new Quest.Reward(0, 50, 20)),
            };

	        // A single country holds every quest, on the single map "earth".
	        Country[] countries = new Country[] {
				new Country(0, "japan", "japan", 200f, -156f, quests, 0),
	        };

	        Map[] maps = new Map[] {
                new Map("earth", countries),
	        };

			Weapon[] weapons = new Weapon[]
			{
				new Weapon(weaponsID[0], "blabla", new Weapon.Visual(weaponsTypes[0], weaponsSkins[0])),
				new Weapon(weaponsID[1], "blabla2", new Weapon.Visual(weaponsTypes[1], weaponsSkins[1]))
			};

            Furniture[] furnitures = new Furniture[furnitureID.Length];
            for (int i = 0, length = furnitures.Length; i < length; i++) 
			{
                // Skins and bonus values are random, so furniture differs from run to run.
                furnitures[i] = new Furniture(furnitureID[i], furnitureSkin[UnityEngine.Random.Range(0, furnitureSkin.Length)],"blabla",100,10,"desc", new FurnitureBonus(UnityEngine.Random.value * 5, new Property.Defense(100f, 1f), new Property.Attack(UnityEngine.Random.Range(0, 100)), new Unit.Performance(UnityEngine.Random.value, UnityEngine.Random.Range(0, 100), UnityEngine.Random.value * 5)));
			}

			EldeVio.House.Gacha[] gachas = new EldeVio.House.Gacha[]
			{
				new EldeVio.House.Gacha(EldeVio.House.Gacha.Type.Friend, 5),
				new EldeVio.House.Gacha(EldeVio.House.Gacha.Type.Diamond, 5),
				new EldeVio.House.Gacha(EldeVio.House.Gacha.Type.GahcaTicket, 1),
				new EldeVio.House.Gacha(EldeVio.House.Gacha.Type.GACHA_PICKUP2, 1)
			};

			EldeVio.Client.TenantLevel[] tenantLevels = new EldeVio.Client.TenantLevel[rarety.Length * 5];
			for (int i = 0; i < tenantLevels.Length; i++)
			{
				int level = i % 5 + 1;
				// Rarity index i / 5, level i % 5 + 1, experience (level - 1) * level * 100 *
				// (rarity index + 1). For example, i = 7 gives rarity "2", level 3 and 2 * 3 * 100
				// * 2 = 1200; every level 1 needs 0.
				tenantLevels[i] = new EldeVio.Client.TenantLevel(rarety[i / 5], level, (level - 1) * level * 100 * (i / 5 + 1));
			}

			Array keys = Enum.GetValues(typeof(Item.UniqKey));
			ItemMaster[] itemMasters = new ItemMaster[keys.Length];
			for (int i = 0; i < keys.Length; i++)
			{
				Item.UniqKey key = (Item.UniqKey)keys.GetValue(i);
				// Keys from Thunderbolt to Candy, both included, are battle items and the rest are
				// house items. The icon name is "i" and the key's value in three digits, for
				// example 5 gives "i005".
				ItemMaster.Type type = key >= Item.UniqKey.Thunderbolt && key <= Item.UniqKey.Candy ? ItemMaster.Type.Battle : ItemMaster.Type.House;
				itemMasters[i] = new ItemMaster(key, key.ToString(), key.ToString(), type, Item.Value.Normal, "i" + ((int)key).ToString("000"));
			}

			Property.Element[] magicElements = { Property.Element.Fire, Property.Element.Water, Property.Element.Wood };
			EldeVio.House.Magic[] magics = new EldeVio.House.Magic[magicElements.Length * 5];
			for (int i = 0; i < magics.Length; i++)
			{
				int level = i % 5 + 1;
				Property.Element element = magicElements[i / 5];
				// Three elements of five levels each, fifteen entries, whose damage rises by 10 a
				// level.
				magics[i] = new EldeVio.House.Magic(MagicId(element, level), element + " " + level, string.Empty, element, element.ToString(), level, 10f * level, 10 * level, "mg" + element);
			}

			Tips[] tips = new Tips[] { new Tips(1, "Fuse tenants to level them up.", "t1"), new Tips(2, "Furniture in a room helps its tenant in battle.", "t2") };

			return new EldeVio.Client.GameData(maps, new DataUnits(allyUnitsA), 300000, 50, new EldeVio.Client.GameData.SummonPoint(5, 0.5f, 1.25f, 0.5f), gachas, weapons, tenantLevels, furnitures, HandlerTutorialComplete.Tutorial, magics, itemMasters, tips);
        }

		public static string MagicId(Property.Element element, int level)
		{
			// The element's integer value followed by the level, for example 2 and 3 give "23".
			return ((int)element).ToString() + level;
		}

		/// <summary>
		/// One random unit for each id in allyString.
		/// </summary>
		public static EldeVio.Battle.Unit[] BuildAllyArray()
		{
			EldeVio.Battle.Unit[] allyUnitsA = new EldeVio.Battle.Unit[allyString.Length];
            for (int i = 0; i < allyUnitsA.Length; i++)
            {
				EldeVio.Battle.Unit ally = BuildUnit(allyString[i], unitAllySkins, weaponsID);
                allyUnitsA[i] = ally;
            }
			return allyUnitsA;
		}

        public static EldeVio.Battle.Unit BuildUnit(string id, string[] unitSkins, string[] weapons)
        {
            EldeVio.Battle.Unit.Type[] types = new EldeVio.Battle.Unit.Type[] { 
				EldeVio.Battle.Unit.Type.Meele, 
				EldeVio.Battle.Unit.Type.Defender, 
				EldeVio.Battle.Unit.Type.LongRange 
			};

            Array elements = new[] { Property.Element.Fire, Property.Element.Wood, Property.Element.Water };

            // The id is kept and everything else is random. Unity's integer Range leaves out its
            // maximum, so attack is 30 to 99, defense 50 to 299 and 0 to 24, and the last
            // Performance value is 1 to 3.
            EldeVio.Battle.Unit unit = new EldeVio.Battle.Unit(
                                 id.ToString(),
				                 unitSkins[UnityEngine.Random.Range(0,unitSkins.Length)],
				                 weapons[UnityEngine.Random.Range(0,weapons.Length)],
                                 types[UnityEngine.Random.Range(0,types.Length)],
                                 new EldeVio.Battle.Unit.Performance(1, UnityEngine.Random.Range(0.1f, 2f), UnityEngine.Random.Range(1, 4)),
                                 new EldeVio.Battle.Property.Attack(UnityEngine.Random.Range(30, 100)),
                                 new EldeVio.Battle.Property.Defense(UnityEngine.Random.Range(50, 300), UnityEngine.Random.Range(0, 25)),
  							     (EldeVio.Battle.Property.Element)elements.GetValue(UnityEngine.Random.Range(0, elements.Length)),
                                 EldeVio.Battle.Unit.Rank.Normal);
            return unit;
        }
    }
}
