using EldeVio;
using EldeVio.Request;
using EldeVio.House;

namespace Connection.LocalServer
{
	public class HandlerUseItemStaminaRefil : HandlerGeneric<EldeVio.Request.UseItemStaminaRefill>
	{
		public override object Handle(EldeVio.Request.UseItemStaminaRefill request)
		{
			// A stamina refill item fills the stamina to the maou's maximum; without one the stamina stays.
			if (LocalData.ItemCount(Item.UniqKey.StaminaRefill) > 0)
			{
				LocalData.AddItem(Item.UniqKey.StaminaRefill, -1);
				LocalData.User.resources.stamina = new EldeVio.House.Resources.Stamina(LocalData.User.maou.staminaMax, 0);
			}
			return request.BuildResponseData(new EldeVio.Request.UseItemStaminaRefill.Response(LocalData.User.resources.stamina));
		}
	}
}
