using EldeVio;
using EldeVio.Request;
using EldeVio.Battle;
using EldeVio.House;

namespace Connection.LocalServer
{
    public class HandlerSellTenants : HandlerGeneric<EldeVio.Request.SellTenants>
    {
        public override object Handle(EldeVio.Request.SellTenants request)
        {
            // Each tenant sold pays its sale price and leaves the team; the answer is the player's gold, or -1 for a tenant the player has not.
            string[] ids = request.unitIds ?? new string[0];
            Tenant[] sold = System.Array.FindAll(LocalData.User.tenats, t => System.Array.IndexOf(ids, t.ally.unit.id) >= 0);
            if (sold.Length == 0 || sold.Length != ids.Length)
            {
                return request.BuildResponseData(new EldeVio.Request.SellTenants.Response(-1));
            }
            System.Array.ForEach(sold, t => LocalData.User.resources.gold += t.saleCost);
            LocalData.User.tenats = System.Array.FindAll(LocalData.User.tenats, t => System.Array.IndexOf(ids, t.ally.unit.id) < 0);
            string[] team = LocalData.User.team.tenants;
            for (int i = 0; i < team.Length; i++)
            {
                if (System.Array.IndexOf(ids, team[i]) >= 0) team[i] = null;
            }
            return request.BuildResponseData(new EldeVio.Request.SellTenants.Response(LocalData.User.resources.gold));
        }
    }
}
