/*
 * Shows how many of a quest's enemies belong to each element, as one- or two-digit sprite numbers.
 * SetData counts the enemies per element. SetNumber then picks the digit sprites and moves the
 * digit objects, so a single digit sits centred and two digits sit side by side.
 */
using BriteVel;
using EldeVio.Battle.Property;
using EldeVio.House;
using UnityEngine;
using UnityEngine.UI;

namespace MaisonGUI
{
    public class QuestEnemyInfo : MonoCached
    {
        /// <summary>
        /// Digit sprites indexed by digit value, 0 to 9.
        /// </summary>
        [SerializeField]
        private Sprite[] NumberMesh;

        //Number Object
        [SerializeField]
        private GameObject[] FireNumberObject;
        /// <summary>
        /// Like FireNumberObject, each of these arrays holds the ones-digit object at index 0 and
        /// the tens-digit object at index 1, as SetData passes them.
        /// </summary>
        [SerializeField]
        private GameObject[] WaterNumberObject;
        [SerializeField]
        private GameObject[] WoodNumberObject;

        /// <summary>
        /// Each centre position is the midpoint of the two-digit positions. For Fire, (16 + -28) /
        /// 2 = -6; Water gives 0 and Wood gives -8.7 by the same rule.
        /// </summary>
        private const float Fire1PosX = 16f;
        private const float FireCenterPosX = -6f;
        private const float Fire10PosX = -28f;

        private const float Water1PosX = 22f;
        private const float WaterCenterPosX = 0f;
        private const float Water10PosX = -22f;

        private const float Wood1PosX = 13.3f;
        private const float WoodCenterPosX = -8.7f;
        private const float Wood10PosX = -30.7f;

        public virtual void SetData(Quest quest)
        {
            var enemyIDs = quest.enemyIDs;

            // Seeded with zero for the three elements so that the indexer increment below finds a
            // key; an enemy of any other element would make that increment throw
            // KeyNotFoundException.
            var elementAmount = new System.Collections.Generic.Dictionary<Element, int>();

            elementAmount.Add(Element.Fire, 0);
            elementAmount.Add(Element.Water, 0);
            elementAmount.Add(Element.Wood, 0);


            // A null enemy list leaves every count at zero, so each element shows a single centred
            // 0.
            if (enemyIDs != null)for(int i = 0; i < enemyIDs.Length; i++)
            {
                var enemyId = enemyIDs[i];
                // Each enemy id is resolved to its unit data, whose e field gives the element that
                // is counted.
                var unit = DataBase.Units< Battle.ConflictSideEnemy>.GetUnit(enemyId);
                elementAmount[unit.e]++;
            }



            SetNumber(FireNumberObject[0], FireNumberObject[1], elementAmount[Element.Fire], Element.Fire);
            SetNumber(WaterNumberObject[0], WaterNumberObject[1], elementAmount[Element.Water], Element.Water);
            SetNumber(WoodNumberObject[0], WoodNumberObject[1], elementAmount[Element.Wood], Element.Wood);
        }

        private void SetNumber(GameObject Number1, GameObject Number10, int num, Element element)
        {
            // num / 10 == 0 means fewer than ten enemies, so only the ones digit is shown, moved
            // to the element's centre position.
            if (num / 10 == 0)
            {
                Number1.SetActive(true);
                Number10.SetActive(false);
                switch (element)
                {
                    case Element.Fire:
                        SetPosX(Number1.GetComponent<RectTransform>(), FireCenterPosX);
                        break;
                    case Element.Water:
                        SetPosX(Number1.GetComponent<RectTransform>(), WaterCenterPosX);
                        break;
                    case Element.Wood:
                        SetPosX(Number1.GetComponent<RectTransform>(), WoodCenterPosX);
                        break;
                    default:
                        break;
                }
            }
            else
            {
                Number1.SetActive(true);
                Number10.SetActive(true);
                switch (element)
                {
                    case Element.Fire:
                        SetPosX(Number1.GetComponent<RectTransform>(), Fire1PosX);
                        SetPosX(Number10.GetComponent<RectTransform>(), Fire10PosX);
                        break;
                    case Element.Water:
                        SetPosX(Number1.GetComponent<RectTransform>(), Water1PosX);
                        SetPosX(Number10.GetComponent<RectTransform>(), Water10PosX);
                        break;
                    case Element.Wood:
                        SetPosX(Number1.GetComponent<RectTransform>(), Wood1PosX);
                        SetPosX(Number10.GetComponent<RectTransform>(), Wood10PosX);
                        break;
                    default:
                        break;
                }
            }
            // Example: 12 Fire enemies show NumberMesh[2] at x 16 and NumberMesh[1] at x -28. With
            // 7 enemies the tens object still gets NumberMesh[0] but stays hidden.
            Number1.GetComponent<Image>().sprite = NumberMesh[num % 10];
            Number10.GetComponent<Image>().sprite = NumberMesh[num / 10];
        }

        private void SetPosX(RectTransform rectTrans, float posX)
        {
            // Only x changes; y and z keep their current local values.
            rectTrans.localPosition = new Vector3(posX, rectTrans.localPosition.y, rectTrans.localPosition.z);
        }
    }
}
