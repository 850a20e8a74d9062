/*
 * Holds static tables of magic records loaded by SetData: one keyed by magic id, and three keyed
 * by level, one each for Fire, Water and Wood. GetMagic and GetAllMagicIds read the id table,
 * while GetNextLevel steps from a record to the next level of its element. Several lookups answer
 * a miss with a newly constructed Magic instead of failing.
 */
using EldeVio.Battle;
using EldeVio.House;
using UnityEngine;
using BriteVel;
using Property = EldeVio.Battle.Property;

namespace DataBase
{
    public class Magic:MonoBehaviour
    {
        static DictionaryCached<string, EldeVio.House.Magic> magicDic;
        static DictionaryCached<int, EldeVio.House.Magic> fireMagicDic;
        static DictionaryCached<int, EldeVio.House.Magic> waterMagicDic;
        static DictionaryCached<int, EldeVio.House.Magic> woodMagicDic;
        public static void SetData(EldeVio.House.Magic[] magics)
        {
            magicDic = new DictionaryCached<string, EldeVio.House.Magic>();
            fireMagicDic=new DictionaryCached<int, EldeVio.House.Magic>();
            waterMagicDic=new DictionaryCached<int, EldeVio.House.Magic>();
            woodMagicDic=new DictionaryCached<int, EldeVio.House.Magic>();
            // Every record goes into the id table, but only Fire, Water and Wood records also
            // enter a level table, so GetNextLevel returns an empty Magic for any other element.
            for (int i = 0, iMax = magics.Length; i < iMax; ++i)
            {
                var magic = magics[i];
                magicDic.Add(magic.id, magic);
                switch (magic.element)
                {
                    case Property.Element.Fire:
                        // Level is the only key in each element table, so GetNextLevel can reach
                        // one record per level and element.
                        fireMagicDic.Add(magic.level, magic);
                        break;
                    case Property.Element.Water:
                        waterMagicDic.Add(magic.level, magic);
                        break;
                    case Property.Element.Wood:
                        woodMagicDic.Add(magic.level, magic);
                        break;
                   
                }
            }
        }
        public static EldeVio.House.Magic GetMagic(string magicId)
        {
            // An unknown id yields a new Magic rather than a lookup failure.
            if (!magicDic.ContainsKey(magicId)) return new EldeVio.House.Magic();
            return magicDic[magicId];
        }
        public static string[] GetAllMagicIds()
        {
            return (string[])magicDic.Keys.Clone();
        }
        public static EldeVio.House.Magic GetNextLevel(EldeVio.House.Magic magic)
        {
            // Level 5 is treated as the top, so it returns an empty Magic without consulting the
            // tables.
            if (magic.level == 5)
            {
                return new EldeVio.House.Magic();
            }
            switch (magic.element)
            {
                case Property.Element.Fire:
                    // For example, a Fire magic at level 2 returns the Fire record stored under
                    // level 3.
                    return fireMagicDic[magic.level + 1];
                case Property.Element.Water:
                    return waterMagicDic[magic.level + 1];
                case Property.Element.Wood:
                    return woodMagicDic[magic.level + 1];

            }
       
            // Reached for elements outside the three level tables.
            return new EldeVio.House.Magic();
        }
        
    }
}
