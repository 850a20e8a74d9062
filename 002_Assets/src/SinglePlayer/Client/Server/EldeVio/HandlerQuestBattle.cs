using System;
using EldeVio;
using EldeVio.Request;
using EldeVio.House;
using EldeVio.Battle;
using UnityEngine;

namespace Connection.LocalServer
{
    public class HandlerQuestBattle : HandlerGeneric<EldeVio.Request.QuestBattle>
	{
        public override object Handle(EldeVio.Request.QuestBattle request)
        {
            Wave[] waves = new Wave[10];

            string[] ids = new string[HandlerGameData.unitIDEnemy];
            for (int i = 0; i < ids.Length; i++)
            {
                ids[i] = UnityEngine.Random.Range(0, ids.Length).ToString();
            }

            float prevWaveDelay = 0f;
            for (int i = 0; i < waves.Length; i++)
            {
                Wave wave = BuildWave(UnityEngine.Random.Range(0, 4), ids, prevWaveDelay);
                waves[i] = wave;
                prevWaveDelay = wave.seconds_delay;
            }

			EldeVio.Battle.Unit[] allyUnitsA = HandlerGameData.BuildAllyArray();

			EldeVio.Battle.Ally[] allyUnits = new EldeVio.Battle.Ally[allyUnitsA.Length];
			for (int i = 0; i < allyUnits.Length; i++) 
			{
                allyUnits[i] = new EldeVio.Battle.Ally(2, 10, allyUnitsA[i], HandlerGameData.rarety[0]);
            }

            EldeVio.Battle.StageSettings stageSettings = new EldeVio.Battle.StageSettings(HandlerGameData.questIDs[0], "japan03", 0, new EldeVio.Battle.StageSettings.WaveGroup[]
                {
                    new EldeVio.Battle.StageSettings.WaveGroup(waves)
                });

            EldeVio.Battle.House house = new EldeVio.Battle.House(new EldeVio.Battle.Property.Defense(300f, 0f), 50, 0.05f);
            EldeVio.Battle.BattleSettings battleSettings = new EldeVio.Battle.BattleSettings(allyUnits, stageSettings, house, new EldeVio.Battle.Magic("0", new EldeVio.Battle.Property.Attack(10)), new EldeVio.Battle.ItemDrop[]{
				new EldeVio.Battle.ItemDrop(EldeVio.House.Item.UniqKey.StaminaRefill,1,0,1,1)
			}, new EldeVio.Battle.BattleItem[] { });

			return request.BuildResponseData(new EldeVio.Request.QuestBattle.Response(battleSettings,new EldeVio.House.Resources.Stamina(5,1500)));
        }

        private Wave BuildWave(int entrance, string[] unitID, float prevWaveDelay)
        {
            string[] unitIds = new string[2];
            for (int i = 0; i < unitIds.Length; i++)
            {
                unitIds[i] = unitID[UnityEngine.Random.Range(0, unitID.Length)];
            }

            Wave wave = new Wave(entrance, prevWaveDelay + UnityEngine.Random.Range(0, 4), (float)UnityEngine.Random.Range(1, 2), unitIds);
            return wave;
        }
    }
}
