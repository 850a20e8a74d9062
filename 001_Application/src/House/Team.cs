/*
 * The team's members as a string array in tenants.
 */
namespace EldeVio.House
{
    public struct Team
    {
        public string[] tenants;

        public Team(string[] tenants)
        {
            this.tenants = tenants;
        }
    }
}
