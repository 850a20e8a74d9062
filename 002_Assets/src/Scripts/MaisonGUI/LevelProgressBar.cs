/*
 * Shows a tenant's level as up to three digit sprites, and its experience within the current level
 * as text and a bar width. Data carries the level together with the experience thresholds around
 * it, either given directly or looked up for a tenant, and its Progress gives the bar's fraction.
 * Awake records the bar's full size; SetInfo scales the width by that fraction and leaves the
 * height as it is.
 */
using UnityEngine;
using House;
using UnityEngine.UI;
using EldeVio.House;

namespace MaisonGUI
{
    public class LevelProgressBar : BriteVel.MonoCached
    {
        [SerializeField]
        private Sprite[] NumberMesh;
        [SerializeField]
        private GameObject[] NumberObject;
        [SerializeField]
        private Text labelExp;
        [SerializeField]
        private RectTransform expProgressBar;

        float progressBarWidth;
        float progressBarHeight;

        private string prefix;
        private string prefixNumberChar;

        public struct Data
        {
            public int lvl;
            public int prevLevelup;
            public int exp;
            public int nextLevelup;

            public Data(int level, int prevLevelupExp, int exp, int nextLevelup) : this()
            {
                Setup(level, prevLevelupExp, exp, nextLevelup);
            }

            /// <summary>
            /// The thresholds are the bounds of the interval that DataBase.TenantLevel returns for
            /// the tenant's ally.rare and exp.
            /// </summary>
            public Data(Tenant tenant) : this()
            {
                var interval = DataBase.TenantLevel.GetIntervalByExp(tenant.ally.rare, tenant.exp);
                Setup(tenant.lvl, interval.min, tenant.exp, interval.max);
            }

            public float Progress
            {
                get
                {
                    // Example: prevLevelup 100, nextLevelup 200 and exp 150 give 0.5. A zero or
                    // negative span gives 0 without dividing, and exp past the next threshold is
                    // capped at 1.
                    float exp = nextLevelup - prevLevelup;
                    if (exp > 0) {
                        return Mathf.Min(1f,(this.exp - prevLevelup) / exp);
                    }
                    return 0f;
                }
            }

            public void Setup(int level, int prevLevelupExp, int exp, int nextLevelup)
            {
                lvl = level;
                prevLevelup = prevLevelupExp;
                this.exp = exp;
                this.nextLevelup = nextLevelup;
            }
        }

        protected override void Awake()
        {
            base.Awake();
            progressBarWidth = expProgressBar.sizeDelta.x;
            progressBarHeight = expProgressBar.sizeDelta.y;
        }

        public void SetPrefix(string prefix, string prefixNumberChar)
        {
            this.prefix = prefix;
            this.prefixNumberChar = prefixNumberChar;
        }

        public void SetInfo(Data data)
        {
            // Stays 1 when the level is negative or nextLevelup is 0, so the bar shows full beside
            // a "?" label.
            float progress = 1;

            if (data.lvl >= 0 && data.nextLevelup != 0)
            {
                string prefix;
                if (this.prefix != null)
                {
                    prefix = this.prefix.Replace(prefixNumberChar, data.lvl.ToString());
                }
                else
                {
                    prefix = data.lvl.ToString();
                }
                SetNumber(NumberObject[0], NumberObject[1], NumberObject[2], data.lvl);

                // A negative previous threshold counts as 0. With the example above, the text
                // reads 50/100.
                int prevLevelUp = Mathf.Max(0, data.prevLevelup);
                labelExp.text = (data.exp - prevLevelUp) + "/" + (data.nextLevelup - prevLevelUp);
                progress = data.Progress;
            }
            else
            {
                labelExp.text = "?";
            }

            expProgressBar.sizeDelta = new Vector2(progressBarWidth * progress, progressBarHeight);
        }

        private void SetNumber(GameObject Number1, GameObject Number10, GameObject Number100, int num)
        {
            // Digit objects are shown by magnitude: 7 shows only the ones, 57 shows ones and tens,
            // and 157 shows all three.
            if ((num / 10) == 0) {
                Number1.SetActive(true);
                Number10.SetActive(false);
                Number100.SetActive(false);
            } else if ((num / 100) == 0) {
                Number1.SetActive(true);
                Number10.SetActive(true);
                Number100.SetActive(false);
            } else {
                Number1.SetActive(true);
                Number10.SetActive(true);
                Number100.SetActive(true);
            }

            // Each place takes its sprite from NumberMesh by its digit value, so NumberMesh needs
            // at least ten entries. For 57, the ones take index 7 and the tens index 5.
            Number1.GetComponent<Image>().sprite = NumberMesh[num % 10];
            num = num / 10;

            Number10.GetComponent<Image>().sprite = NumberMesh[num % 10];
            num = num / 10;

            // Only three places exist, so 1234 would show its last three digits, 234.
            Number100.GetComponent<Image>().sprite = NumberMesh[num % 10];
        }

        private void SetPosX(RectTransform rectTrans, float posX)
        {
            rectTrans.localPosition = new Vector3(posX, rectTrans.localPosition.y, rectTrans.localPosition.z);
        }
    }
}
