/*
 * Plain data structs for a battle: an item taken into battle with its stats, an item drop tied to
 * its place in a wave, and the collected and used item lists for a finished battle.
 */
using LitJson;
using EldeVio.House;

namespace EldeVio.Battle
{
	/// <summary>
	/// The short fields map to constructor parameters: q is the quantity, d the duration and spEff
	/// the summon point effect. bp nests the full attack, defense, element and performance set.
	/// </summary>
	public struct BattleItem
	{
		public Item.UniqKey key;
		public int q;
		public BattleProperty bp;
		public float d;
		public int spEff;

		public BattleItem(Item.UniqKey itemKey, int quantity, BattleProperty battleProperty, float duration, int summonPointEffect)
		{
			this.key = itemKey;
			this.bp = battleProperty;
			this.d = duration;
			this.spEff = summonPointEffect;
			this.q = quantity;
		}
	}

	/// <summary>
	/// e is a flags value, so one property can hold several elements at once.
	/// </summary>
	public struct BattleProperty
	{
		public Property.Attack a;
		public Property.Defense d;
		public Property.Element e;
		public Unit.Performance p;
		
		public BattleProperty(Property.Attack attack, Property.Defense defense, Property.Element element, Unit.Performance performance)
		{
			this.a = attack;
			this.d = defense;
			this.e = element;
			this.p = performance;
		}
	}

	/// <summary>
	/// wg, w and u take the wave group, the wave index and the unit index within that wave, which
	/// together locate the unit that dropped the item.
	/// </summary>
	public struct ItemDrop
	{
		public Item.UniqKey key;
		public int q;
		public int wg;	
		public int w;
		public int u;
		
		public ItemDrop(Item.UniqKey itemKey, int quantity, int waveGroup, int waveindex, int unitIndexInWave)
		{
			this.key = itemKey;
			this.wg = waveGroup;
			this.w = waveindex;
			this.u = unitIndexInWave;
			this.q = quantity;
		}
	}

	public struct ItemStatistics
	{
		public Item[] collected;
		public Item[] used;

		/// <summary>
		/// Arrays are reference types, so the struct keeps the caller's arrays rather than copies
		/// of them.
		/// </summary>
		public ItemStatistics(Item[] collected, Item[] used)
		{
			this.collected = collected;
			this.used = used;
		}
	}
}
