/*
 * Starts a quest battle: it finds the quest, charges its stamina cost and builds the settings the
 * client plays. FindQuest looks through the master maps first and then today's daily quests.
 * BuildBattle makes random enemy waves, the team with the chosen helper, the selected magic and
 * the items the player has enough of. HandlerQuestFinished uses FindQuest again when the same
 * battle ends.
 */
using System;
using System.Collections.Generic;
using EldeVio;
using EldeVio.Request;
using EldeVio.House;
using EldeVio.Battle;
using UnityEngine;

namespace Connection.LocalServer
{
    public class HandlerQuestBattle : HandlerGeneric<EldeVio.Request.QuestBattle>
	{
        // Also answers DailyQuestBattle (a QuestBattle): the quest is found among the world's and today's daily quests.
        public override object Handle(EldeVio.Request.QuestBattle request)
        {
            // A quest that is not found comes back with a null id.
            EldeVio.House.Quest quest = FindQuest(request.stageID);
            // Nothing is charged for an unknown quest or too little stamina. The answer then
            // carries empty settings and a stamina of -1.
            if (quest.id == null || LocalData.User.resources.stamina.stamina < quest.cost)
            {
                return request.BuildResponseData(new EldeVio.Request.QuestBattle.Response(new BattleSettings(), new EldeVio.House.Resources.Stamina(-1, 0)));
            }
            // Stamina is spent only after both checks pass. For example, stamina 5 and cost 2
            // leave 3, which is sent back.
            LocalData.User.resources.stamina.stamina -= quest.cost;
            return request.BuildResponseData(new EldeVio.Request.QuestBattle.Response(BuildBattle(quest.id, quest.enemyIDs, 1, request.friendUnitId, request.items), LocalData.User.resources.stamina));
        }

        public static EldeVio.House.Quest FindQuest(string id)
        {
            // Master quests are searched before the daily ones, and the first quest with the id
            // wins.
            foreach (EldeVio.House.Map map in LocalData.Master.map)
                foreach (EldeVio.House.Country country in map.countries)
                    foreach (EldeVio.House.Quest quest in country.quests)
                        if (quest.id == id) return quest;
            return Array.Find(HandlerDailyQuestData.Today(), q => q.quest.id == id).quest;
        }

        // The battle of a stage: waves of its enemies, the player's team (empty slots empty) with the helper last, the maou's house and magic.
        public static BattleSettings BuildBattle(string stageId, string[] enemyIds, int waveGroups, string friendUnitId, EldeVio.House.Item[] items)
        {
            EldeVio.Battle.StageSettings.WaveGroup[] groups = new EldeVio.Battle.StageSettings.WaveGroup[waveGroups];
            for (int g = 0; g < groups.Length; g++)
            {
                // Each wave group holds ten waves.
                Wave[] waves = new Wave[10];
                float prevWaveDelay = 0f;
                for (int i = 0; i < waves.Length; i++)
                {
                    // The entrance is a random whole number from 0 to 3, since Unity's integer
                    // Range leaves out its maximum.
                    Wave wave = BuildWave(UnityEngine.Random.Range(0, 4), enemyIds, prevWaveDelay);
                    waves[i] = wave;
                    // Delays add up: each wave starts 0 to 3 whole seconds after the one before,
                    // for example 0, 2, 2, 5.
                    prevWaveDelay = wave.seconds_delay;
                }
                groups[g] = new EldeVio.Battle.StageSettings.WaveGroup(waves);
            }

            EldeVio.House.UserData user = LocalData.User;
            List<Ally> allyUnits = new List<Ally>();
            // One ally for each team place. A place whose id is not found, an empty one included,
            // gets an empty Ally so that later places keep their positions.
            foreach (string id in user.team.tenants)
            {
                int index = LocalData.TenantIndex(id);
                allyUnits.Add(index < 0 ? new Ally() : user.tenats[index].ally);
            }
            // The helper is searched among the local players and the player's friends. It needs a
            // non-null friendUnitId that matches the leader's unit id.
            FriendData friend = Array.Find(LocalData.Add(LocalData.Players, user.friends), f => f.leaderMonster.ally.unit.id == friendUnitId && friendUnitId != null);
            // The helper's ally is always added last, after every team place.
            allyUnits.Add(friend.leaderMonster.ally);

            EldeVio.Battle.StageSettings stageSettings = new EldeVio.Battle.StageSettings(stageId, "japan03", 0, groups);
            // The magic used is the master entry with the player's selected magic id.
            EldeVio.House.Magic magic = Array.Find(LocalData.Master.magic, m => m.id == user.userMagic.selectedId);
            // A null item list gives no items. Only items with a positive quantity that the player
            // owns in full are taken into battle, and each lasts 10 seconds.
            BattleItem[] battleItems = Array.ConvertAll(Array.FindAll(items ?? new EldeVio.House.Item[0], i => LocalData.ItemCount(i.k) >= i.q && i.q > 0),
                i => new BattleItem(i.k, i.q, ItemProperty(i.k), 10f, 0));
            // Every battle offers the same two item drops.
            BattleSettings battleSettings = new BattleSettings(allyUnits.ToArray(), stageSettings, user.maou.house, new EldeVio.Battle.Magic(magic.id, new EldeVio.Battle.Property.Attack(magic.damage)), new EldeVio.Battle.ItemDrop[]{
				new EldeVio.Battle.ItemDrop(EldeVio.House.Item.UniqKey.StaminaRefill,1,0,1,1), new EldeVio.Battle.ItemDrop(EldeVio.House.Item.UniqKey.Thunderbolt,1,0,3,0)
			}, battleItems);
            return battleSettings;
        }

        // What a battle item does for its 10 s: lightning strikes 200 within 2 of the tap, a strike each 0.5 s; candy doubles the allies' attack and defence.
        static BattleProperty ItemProperty(EldeVio.House.Item.UniqKey key)
        {
            return key == EldeVio.House.Item.UniqKey.Thunderbolt
                ? new BattleProperty(new EldeVio.Battle.Property.Attack(200f), new EldeVio.Battle.Property.Defense(1f, 1f), EldeVio.Battle.Property.Element.None, new Unit.Performance(0.5f, 1f, 2f))
                : new BattleProperty(new EldeVio.Battle.Property.Attack(2f), new EldeVio.Battle.Property.Defense(2f, 2f), EldeVio.Battle.Property.Element.None, new Unit.Performance(1f, 1f, 1f));
        }

        /// <summary>
        /// Picks two enemies at random from the stage's list, and may pick the same one twice. The
        /// list must not be empty.
        /// </summary>
        private static Wave BuildWave(int entrance, string[] unitID, float prevWaveDelay)
        {
            string[] unitIds = new string[2];
            for (int i = 0; i < unitIds.Length; i++)
            {
                unitIds[i] = unitID[UnityEngine.Random.Range(0, unitID.Length)];
            }

            // The delay is the previous wave's plus 0 to 3 seconds. The integer Range(1, 2) always
            // gives 1.
            Wave wave = new Wave(entrance, prevWaveDelay + UnityEngine.Random.Range(0, 4), (float)UnityEngine.Random.Range(1, 2), unitIds);
            return wave;
        }
    }
}
