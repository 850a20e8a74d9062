/*
 * Defines a piece of furniture with its prices, description and the FurnitureBonus it carries.
 */
using EldeVio.Battle;

namespace EldeVio.House
{
    public struct Furniture
    {
        public string id;
        public string name;
        public string idS;
        public int cost;
        public int saleCost;
        public string description;
        public FurnitureBonus bonus;

        /// <summary>
        /// idS is filled from the second parameter, idSkin, which comes ahead of name, unlike the
        /// field order.
        /// </summary>
        public Furniture(string id, string idSkin, string name, int cost, int saleCost, string description, FurnitureBonus bonus)
        {
            this.id = id;
            this.idS = idSkin;
            this.name = name;
            this.cost = cost;
            this.saleCost = saleCost;
            this.description = description;
            this.bonus = bonus;
        }
    }
}
