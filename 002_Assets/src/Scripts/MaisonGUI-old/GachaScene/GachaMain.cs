/*
 * Gacha window: on Show, it fills each inspector plate with the gacha that DataBase.Gacha returns
 * for that plate's own type. The bool subscriber interface is implemented with an empty handler.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace MaisonGUI
{
    public class GachaMain : Window, BriteVel.ISubscriberDataOnly<bool>
    {
        #region inspector
        [SerializeField] GachaPlate[] gachaPlates;
        #endregion //inspector

        /// <summary>
        /// Subscriber.
        /// </summary>
        void BriteVel.ISubscriberDataOnly<bool>.Event(bool eventData)
        {
        }

        protected override void Awake()
        {
            base.Awake();
        }

        public override void Show()
        {
            base.Show();
            //  プレートにデータを設定.
            //  コールバック用に、タイプ別でプレートを辞書に詰めておく.
            var plateDict = new Dictionary<EldeVio.House.Gacha.Type, GachaPlate>();
            var types = new EldeVio.House.Gacha.Type[gachaPlates.Length];
            for (int i = 0, n = gachaPlates.Length; i < n; i++){
                var plate = gachaPlates[i];
                // Dictionary.Add throws if two plates share a type, so every plate needs a
                // distinct Type.
                plateDict.Add(plate.Type, plate);
                types[i] = plate.Type;
            }
            for (int i = 0, n = types.Length; i < n; i++) {
                var type = types[i];
                var gacha = DataBase.Gacha.GetGacha(type);
                // The plate is found by the returned gacha's type, so that type must be one of the
                // plates' types or the indexer throws.
                var plate = plateDict[ gacha.type ];
                plate.SetData(gacha);
            }
        }
    }
}
