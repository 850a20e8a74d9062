/*
 * Keeps the items picked up during a battle in a singleton list. Collect appends, keeping
 * duplicates; CollectedItems returns a copy; TakeItems passes a copy to the user's item data
 * without emptying the list, which only MonoSingletonClear does.
 */
using System.Collections.Generic;
using BriteVel;
using EldeVio.House;

namespace Battle
{
    public class ItemCollector : MonoSingleton<ItemCollector, MonoProxyDestroy>
    {
        private List<Item> itemDic = new List<Item>();
        public static void Collect(Item itemDrop)
        {
            Instance.itemDic.Add(itemDrop);
        }

        public static Item[] CollectedItems()
        {
            return Instance.itemDic.ToArray();
        }

        public static void TakeItems()
        {
            House.UserDataItem.AddItems(Instance.itemDic.ToArray());
        }

        protected override void MonoSingletonClear()
        {
            itemDic.Clear();
        }
    }
}
