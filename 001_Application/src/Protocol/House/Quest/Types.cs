/*
 * A daily quest entry: the quest, a bundle id, and a DropItem giving the item key and count that
 * drops on a given weekDay.
 */
using LitJson;
using EldeVio.House;

namespace EldeVio.House
{
	public struct DailyQuest
	{
		public Quest quest;
		public string bundleId;
		public DropItem dropItem;
		
		public DailyQuest(Quest quest, string bundleId, DropItem dropItem)
		{
			this.bundleId = bundleId;
			this.quest = quest;
			this.dropItem = dropItem;
		}
		
		public struct DropItem
		{
			public int weekDay;
			public Item.UniqKey key;
			public int count;
			
			public DropItem(int weekDay, Item.UniqKey key, int count)
			{
				this.weekDay= weekDay;
				this.key = key;
				this.count = count;
			}
		}
	}
}
