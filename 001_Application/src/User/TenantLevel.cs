/*
 * One entry of Client.GameData.tenantLevel, pairing a rare string and a level with an exp value.
 */
namespace EldeVio.Client
{
    public struct TenantLevel
    {
        public string rare;
        public int level;
        public int exp;

        public TenantLevel(string rare, int level, int exp)
        {
            this.rare = rare;
            this.level = level;
            this.exp = exp;
        }
    }
}
