/*
 * Combines a static tip table, filled by SetData and read by id or as a whole, with a component
 * instance that writes a randomly chosen tip into a UI Text and shows or hides its GameObject.
 */
using UnityEngine;
using UnityEngine.UI;
using EldeVio.House;
using BriteVel;

namespace DataBase
{
	/// <summary>
	/// 家主ヒントのデータベース
	/// </summary>
	public class Tips : MonoBehaviour
	{
		/// <summary>
		/// Created at declaration so HasTips and GetAllTips have a table to read before SetData
		/// replaces it.
		/// </summary>
		private static DictionaryCached<int, EldeVio.House.Tips> tipDict = new DictionaryCached<int, EldeVio.House.Tips> ();
        public static void SetData(EldeVio.House.Tips[] tips)
        {
            tipDict = new DictionaryCached<int, EldeVio.House.Tips>();
            for (int i = 0; i < tips.Length; i++)
            {
                var tip = tips[i];
                tipDict.Add(tip.id,tip);
            }
        }

        /// <summary>
        /// ID指定でヒントを取得
        /// </summary>
        /// <param name="id">Identifier.</param>
        public static EldeVio.House.Tips GetTipById (int id)
		{
            return tipDict[id];

		}
        // 全てのヒント取得
        public static EldeVio.House.Tips[] GetAllTips()
        {
            return tipDict.Values;

        }
        // ヒントがあるかどうか
        public static bool HasTips()
        {

            return tipDict.Count >0;

        }

        /// <summary>
        /// Must be assigned in the Inspector; ChangeRandomText writes into it.
        /// </summary>
        [SerializeField] private Text tipText;

        // Shows one of the tips, picked at random.
        public void ChangeRandomText()
        {
            if (HasTips())
            {
                var tips = GetAllTips();
                // Random.Range with ints excludes the upper bound, so the index stays within 0 to
                // Length - 1; the HasTips check keeps an empty array from being indexed.
                tipText.text = tips[Random.Range(0, tips.Length)].tip;
            }
        }

        public void SetVisible(bool value)
        {
            gameObject.SetActive(value);
        }




    }
}
