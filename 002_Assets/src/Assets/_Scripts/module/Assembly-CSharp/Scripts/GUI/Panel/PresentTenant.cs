/*
 * Maps a tenant rank string to its sprite: "5" gets the rank 5 sprite, and every other value,
 * including null, falls back to the rank 4 sprite.
 */
using System;
using UnityEngine;

namespace MaisonGUI
{
	[Serializable]
	public class PresentTenant
	{
		protected const string tenantRank4 = "4";

		protected const string tenantRank5 = "5";

		[SerializeField]
		public Sprite rank4Tenant;

		[SerializeField]
		public Sprite rank5Tenant;

		public Sprite GetTenantSprite(string rank)
		{
			switch (rank)
			{
			case tenantRank4:
				return this.rank4Tenant;
			case tenantRank5:
				return this.rank5Tenant;
			default:
				return this.rank4Tenant;
			}
		}
	}
}
