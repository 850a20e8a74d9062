/*
 * Pooled battle GUI element whose pool key is one of three ID values, set through the serialized
 * key field; pool events are ignored.
 */
namespace Battle.GUI
{
	public class Pool : BriteVel.PoolItemDictionary<Pool.ID, Pool>
	{
		public enum ID
		{
			DevilEmotion,
			UnitSelected,
			RangeIndicator,
		}

		[UnityEngine.SerializeField]
		private ID key;

		public override ID Key
		{
			get
			{
				return key;
			}

			protected set
			{
				key = value;
			}
		}


#region Implement BriteVel

		protected override void PoolEventInternal(BriteVel.PoolEvent poolEvent)
		{

		}
#endregion
	}
}
