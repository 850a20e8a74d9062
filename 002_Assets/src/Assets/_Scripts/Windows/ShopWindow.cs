/*
 * Builds a furniture shop that lists every catalogue furniture type in rows of two cards. Each
 * card shows the name, price, sprite, the player's spare and in-use counts, and which bonus stats
 * are nonzero. When the house-init event arrives, the window loads the catalogue and clones one
 * row template per pair of types, positioning the rows by hand. Each Show recounts the player's
 * furniture into static registries and pushes fresh ShopFurniture values into the rows. After a
 * purchase or sale, cards call the window's static methods to adjust those shared registries and
 * refresh their own spare count and instance id. Rows exist only after the init event, so a Show
 * before it fills nothing.
 */
using System.Collections.Generic;
using System.Linq;
using BriteVel;
using EldeVio.House;
using UnityEngine;
using UnityEngine.UI;

namespace MaisonGUI {
    /// <summary>
    /// One furniture card. Clicking it plays a short press animation and opens the stats popup for
    /// the card's current ShopFurniture.
    /// </summary>
    [RequireComponent(typeof(Button))]
    public class ShopItem : MonoCached {
        [SerializeField] private Text m_FurnitureName;
        [SerializeField] private Text m_UnUsedCount;
        [SerializeField] private Text m_UsedCount;
        [SerializeField] private Text m_Price;
        
        [SerializeField] private Image m_FurnitureImage;
        [SerializeField] private Image m_hp;
        [SerializeField] private Image icon_hp;
        [SerializeField] private Image m_recTime;
        [SerializeField] private Image icon_recTime;
        [SerializeField] private Image m_strength;
        [SerializeField] private Image icon_strength;
        [SerializeField] private Image m_walkSpeed;
        [SerializeField] private Image icon_walkSpeed;
        [SerializeField] private Image m_defence;
        [SerializeField] private Image icon_defence;
        [SerializeField] private Image m_range;
        [SerializeField] private Image icon_range;
        [SerializeField] private Image m_atkSpeed;
        [SerializeField] private Image icon_atkSpeed;

        
        /// <summary>
        /// A struct copy, so OnBuy and OnSale change only this card's counts, not the array that
        /// Show built.
        /// </summary>
        private ShopFurniture m_ShopFurniture;

        private System.Action callback;

        protected override void Awake() {
            base.Awake();
        }

        public void SetData(ShopFurniture furniture) {
            m_ShopFurniture = furniture;

            m_FurnitureName.text = furniture.furniture.name;
            m_UsedCount.text = furniture.usedCount.ToString();
            m_UnUsedCount.text = furniture.unUsedCount.ToString();
            m_Price.text = furniture.furniture.cost.ToString();
            m_FurnitureImage.sprite = House.ImageManagerFurniture.GetSprite(furniture.furniture.id);
            
            
            // Listeners are cleared first because SetData runs on every Show, and each call would
            // otherwise stack another click handler on the same button.
            GetComponent<Button>().onClick.RemoveAllListeners();
            GetComponent<Button>().onClick.AddListener(() => {
                
                // Stopping first makes a quick second click restart the press animation instead of
                // running two that fight over the scale.
                StopAllCoroutines();
                StartCoroutine(Anim());
                
                PopupFurnitureStats.Show(m_ShopFurniture, this, isSelected => {
                });
            });

            // Only nonzero bonuses change a color; zero bonuses leave their images as they already
            // were.
            SetStats(furniture.furniture.bonus);
        }

        /// <summary>
        /// The window registries are bumped first, so the instance id lookup below reads the
        /// dictionary that UpdateFurniture has just rebuilt from user data.
        /// </summary>
        public void OnBuy() {
            ShopWindow.UpdateFurniture(m_ShopFurniture.furniture);            
            m_ShopFurniture.unUsedCount++;
            m_ShopFurniture.id = ShopWindow.GetUserFurnituerId(m_ShopFurniture.furniture.id);
            m_UnUsedCount.text = (m_ShopFurniture.unUsedCount).ToString();
        }

        /// <summary>
        /// The window decrements its counts and drops uniqId from the spare dictionary before the
        /// id lookup, so the sold instance can no longer be returned as this card's id.
        /// </summary>
        public void OnSale(string uniqId) {
            ShopWindow.DecreaseFurnitureCount(m_ShopFurniture.furniture.id, uniqId);
            m_ShopFurniture.unUsedCount--;
            m_ShopFurniture.id = ShopWindow.GetUserFurnituerId(m_ShopFurniture.furniture.id);
            m_UnUsedCount.text = (m_ShopFurniture.unUsedCount).ToString();
        }

        /// <summary>
        /// Shrinks the card to 0.9 over 0.08 s, then grows it back over the next 0.08 s, using
        /// unscaled time so it also plays while the game's time scale is 0. At time 0.04 the scale
        /// is 1 - 0.1 * 0.5 = 0.95, and at 0.12 it is 0.9 + 0.1 * 0.5 = 0.95.
        /// </summary>
        private System.Collections.IEnumerator Anim() {
            float time = 0;
            while (time < 0.16f) {
                time += Time.unscaledDeltaTime;
                float scale;
                if (time < 0.08f) {
                    scale = 1 - 0.1f * time / 0.08f;
                }
                else {
                    scale = 0.9f + 0.1f * (time - 0.08f) / 0.08f;
                }
                selfTransform.localScale = new Vector3(scale, scale, 1);
                yield return null;
            }
            // The last frame can overshoot 0.16 (at 0.17 the formula gives about 1.0125), so the
            // scale is snapped back to exactly 1.
            selfTransform.localScale = new Vector3(1, 1, 1);
        }

        private void SetStats(FurnitureBonus bonus) {
            if (Mathf.Abs(bonus.p.tA) > 0) {
                m_atkSpeed.color = new Color(255, 255, 255, 255);
                icon_atkSpeed.color = new Color(255, 255, 255, 255);
            }
            if (Mathf.Abs(bonus.p.sW) > 0) {
                m_walkSpeed.color = new Color(255, 255, 255, 255);
                icon_walkSpeed.color = new Color(255, 255, 255, 255);
                
            }
            if (Mathf.Abs(bonus.d.h) > 0) {
                m_hp.color = new Color(255, 255, 255, 255);
                icon_hp.color = new Color(255, 255, 255, 255);
                
            }
             if (Mathf.Abs(bonus.a.p) > 0) {
                m_strength.color = new Color(255, 255, 255, 255);
                icon_strength.color = new Color(255, 255, 255, 255);
                
            }
            if (Mathf.Abs(bonus.tR) > 0) {
                m_recTime.color = new Color(255, 255, 255, 255);
                icon_recTime.color = new Color(255, 255, 255, 255);
               
            }
             if (Mathf.Abs(bonus.p.rA) > 0) {
                m_range.color = new Color(255, 255, 255, 255);
                icon_range.color = new Color(255, 255, 255, 255);
                
            }
            if (Mathf.Abs(bonus.d.s) > 0) {
                m_defence.color = new Color(255, 255, 255, 255);
                icon_defence.color = new Color(255, 255, 255, 255);
               
            }
        }
    }

    /// <summary>
    /// One row holding two cards, filled from up to two ShopFurniture values.
    /// </summary>
    public class ShopScrollItem : MonoCached {
        [SerializeField] private ShopItem[] m_ShopItem;

        protected override void Awake() {
            base.Awake();
        }

        public void SetData(ShopFurniture[] furnitures) {
            // Both cards are hidden first, so a row given a single item shows only its first card.
            m_ShopItem[0].gameObject.SetActive(false);
            m_ShopItem[1].gameObject.SetActive(false);

            // Indexes the fixed card array directly. Show passes at most two items through
            // Take(2), matching the two cards hidden above.
            for (int j = 0; j < furnitures.Length; j++) {
                int i = j;
                m_ShopItem[i].gameObject.SetActive(true);
                ShopFurniture furniture = furnitures[i];
                m_ShopItem[i].SetData(furniture);
            }
        }
    }

    public class ShopWindow : Window, ISubscriberDataOnly<bool> {
        [SerializeField] private ShopScrollItem m_ShopScrollItem;
        [SerializeField] private RectTransform m_FurnitureScrollGroup;

        protected List<Furniture> m_furnitureList = new List<Furniture>();
        /// <summary>
        /// Counts keyed by database furniture id: how many of the player's instances of that type
        /// are not in use. A type drops out of this registry when its count reaches zero.
        /// </summary>
        protected static Dictionary<string, int> m_UnUsedFurnitureReg = new Dictionary<string, int>();

        /// <summary>
        /// Player instance id mapped to database furniture id, for spare instances only. The static
        /// fields let cards reach them through static methods without holding a window reference.
        /// </summary>
        protected static Dictionary<string, string> m_UnUsedFurnitureDict = new Dictionary<string, string>();

        /// <summary>
        /// The same two structures for all owned instances, whether in use or not.
        /// </summary>
        protected static Dictionary<string, int> m_OwnedFurnitureReg = new Dictionary<string, int>();
        protected static Dictionary<string, string> m_OwnedFurnitureDict = new Dictionary<string, string>();

        List<ShopScrollItem> m_ShopScrollItemList = new List<ShopScrollItem>();
        float scrollGroupY;

        /// <summary>
        /// Runs once the house-init notification subscribed to in Awake fires. It appends every
        /// catalogue furniture type, then creates the rows that Show fills.
        /// </summary>
        void ISubscriberDataOnly<bool>.Event(bool eventData) {
            var allFurniture = DataBase.Furniture.GetAllFurniture();

            for (int j = 0; j < allFurniture.Length; j++) {
                int i = j;
                m_furnitureList.Add(DataBase.Furniture.GetFurniture(allFurniture[i]));
            }

            // The serialized template serves as the first row whenever there is at least one type.
            if (m_furnitureList.Count > 0) {
                m_ShopScrollItemList.Add(m_ShopScrollItem);
            }

            var parent = m_ShopScrollItem.transform.parent;
            var localScale = m_ShopScrollItem.transform.localScale;

            var finalSizeDeltaX = m_FurnitureScrollGroup.sizeDelta.x;

            var verticalLayoutGroup = m_FurnitureScrollGroup.GetComponent<VerticalLayoutGroup>();
            // Row pitch is the template's minimum height plus the layout spacing. Clones are
            // placed at multiples of this pitch below the template.
            scrollGroupY = m_ShopScrollItem.GetComponent<LayoutElement>().minHeight + verticalLayoutGroup.spacing;
            float current = 0;
            // Creates ceil(n/2) - 1 clones for n furniture types. With 5 types, (5 + 1) / 2 = 3,
            // so i runs over 1 and 2, giving 2 clones plus the template: 3 rows holding 2 + 2 + 1
            // items.
            for (var i = 1; i < (m_furnitureList.Count + 1) / 2; i++) {
                current -= scrollGroupY;
                var shopItem = Instantiate(m_ShopScrollItem);
                shopItem.SetParent(parent);
                shopItem.selfTransform.localScale = localScale;

                shopItem.gameObject.SetActive(false);

                shopItem.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, current);
                m_ShopScrollItemList.Add(shopItem);
            }
            // The content height is sized to the row pitch times the row count, so the scroll
            // range covers every row. With no furniture the list is empty and the height is 0.
            m_FurnitureScrollGroup.sizeDelta = new Vector2(finalSizeDeltaX, scrollGroupY * m_ShopScrollItemList.Count);
            // The layout group is disabled so it does not override the manual anchored positions
            // set above.
            verticalLayoutGroup.enabled = false;

            // The pitch is scaled by 0.01 before Update uses it as the vertical margin around the
            // visible area.
            scrollGroupY *= 0.01f;
        }

        protected override void Awake() {
            base.Awake();
            House.InitHouse.Subscribe(this);
        }

        public override void Show() {

            base.Show();

            // Counts are rebuilt from user data on every Show, so cards reflect purchases, sales
            // and placements made since the last open.
            RegisterFurniture();

            for (int k = 0; k < m_ShopScrollItemList.Count; k++) {
                int i = k;
                // Row k shows catalogue entries 2k and 2k+1; the last row may get only one.
                var lst = m_furnitureList.Skip(i * 2).Take(2).ToList();
                var f = new ShopFurniture[lst.Count];

                for (int l = 0; l < lst.Count; l++) {
                    int j = l;
                    
                    var id = lst[j].id;
                    // Owned minus spare gives the number in use. For example, instances A1 and A2
                    // of a chair with A2 placed give 2 - 1 = 1. A type the player does not own
                    // gives 0 - 0 = 0.
                    int usedCount = GetOwnedCount(id) - GetUnUsedCount(id);

                    var itemId = lst[j].id;
                    // The id is some spare instance of this type, or null when none is spare.
                    f[j] = new ShopFurniture(lst[j], GetUnUsedCount(id), usedCount, GetUserFurnituerId(itemId));
                }
                m_ShopScrollItemList[i].SetData(f);
            }
        }

        void Update() {
            // Culls rows by position. Viewport corners are converted to world space and widened
            // vertically by the margin computed in the init event.
            Vector2 min = Viewport<ViewUI>.ViewportToWorld(Vector2.zero);
            Vector2 max = Viewport<ViewUI>.ViewportToWorld(Vector2.one);

            min.y -= scrollGroupY;
            max.y += scrollGroupY;

            for (int i = 0, imax = m_ShopScrollItemList.Count; i < imax; i++) {
                var scrollItem = m_ShopScrollItemList[i];

                var result = scrollItem.PosXY;

                // Bounds are strict, so a row exactly on the widened edge counts as hidden.
                bool isVisible = result.x > min.x && result.y > min.y && result.x < max.x && result.y < max.y;

                // SetActive is called only when the state actually changes.
                if (scrollItem.gameObject.activeSelf != isVisible) {
                    scrollItem.gameObject.SetActive(isVisible);
                }
            }
        }

        /// <summary>
        /// Fills both dictionaries from every owned instance, removes in-use instances from the
        /// spare dictionary, then counts how many instances map to each database id. Add throws if
        /// user data repeats an instance id.
        /// </summary>
        private void RegisterFurniture() {
            m_UnUsedFurnitureDict.Clear();
            m_UnUsedFurnitureReg.Clear();

            m_OwnedFurnitureDict.Clear();
            m_OwnedFurnitureReg.Clear();

            var allFurnitureItem = House.UserDataFurniture.GetAllFurniture();
            var equipment = House.UserDataFurniture.GetFurnitureInuse();

            for (int i = 0; i < allFurnitureItem.Length; i++) {
                m_UnUsedFurnitureDict.Add(allFurnitureItem[i].itemId, allFurnitureItem[i].dbId);

                m_OwnedFurnitureDict.Add(allFurnitureItem[i].itemId, allFurnitureItem[i].dbId);
            }
            for (int i = 0; i < equipment.Length; i++) {
                m_UnUsedFurnitureDict.Remove(equipment[i].itemId);
            }
            // Example: A1 and A2 are chairs and A3 is a lamp, with A2 in use. The spare counts
            // become chair 1 and lamp 1; the owned counts become chair 2 and lamp 1.
            var query01 = (from x in m_UnUsedFurnitureDict.Values.ToList()
                      group x by x into g
                      let count = g.Count()
                      orderby count descending
                      select new { Value = g.Key, Count = count });

            foreach (var item in query01) {
                m_UnUsedFurnitureReg.Add(item.Value, item.Count);
            }

            var query02 = from x in m_OwnedFurnitureDict.Values.ToList()
                group x by x into g
                let count = g.Count()
                orderby count descending
                select new { Value = g.Key, Count = count };

            foreach (var item in query02) {
                m_OwnedFurnitureReg.Add(item.Value, item.Count);
            }
        }

        /// <summary>
        /// Adds one to both counts for the bought type, creating entries at 1 for a first purchase.
        /// It then rebuilds both id dictionaries from user data so later id lookups see the current
        /// instances.
        /// </summary>
        public static void UpdateFurniture(Furniture item) {
            if (m_UnUsedFurnitureReg.ContainsKey(item.id)) {
                m_UnUsedFurnitureReg[item.id]++;
            }
            else {
                m_UnUsedFurnitureReg.Add(item.id, 1);
            }

            if (m_OwnedFurnitureReg.ContainsKey(item.id)) {
                m_OwnedFurnitureReg[item.id]++;
            }
            else {
                m_OwnedFurnitureReg.Add(item.id, 1);
            }

            m_UnUsedFurnitureDict.Clear();
            m_OwnedFurnitureDict.Clear();

            var allFurnitureItem = House.UserDataFurniture.GetAllFurniture();
            var equipment = House.UserDataFurniture.GetFurnitureInuse();

            for (int i = 0; i < allFurnitureItem.Length; i++) {
                m_UnUsedFurnitureDict.Add(allFurnitureItem[i].itemId, allFurnitureItem[i].dbId);
                m_OwnedFurnitureDict.Add(allFurnitureItem[i].itemId, allFurnitureItem[i].dbId);
            }
            for (int i = 0; i < equipment.Length; i++) {
                m_UnUsedFurnitureDict.Remove(equipment[i].itemId);
            }
        }

        /// <summary>
        /// Lowers both counts for a sold type. The indexers throw KeyNotFoundException if the type
        /// has no entry in either registry.
        /// </summary>
        public static void DecreaseFurnitureCount(string id, string uniqId) {
            int ownedItemCount = m_OwnedFurnitureReg[id];
            int unUsedCount = m_UnUsedFurnitureReg[id];

            ownedItemCount--;
            unUsedCount--;

            // A spare count of zero removes the entry, so GetUnUsedCount falls back to 0. The
            // owned entry is kept even at zero.
            if (unUsedCount == 0) {
                m_UnUsedFurnitureReg.Remove(id);
            }
            else {
                m_UnUsedFurnitureReg[id] = unUsedCount;
            }
            m_OwnedFurnitureReg[id] = ownedItemCount;
            m_UnUsedFurnitureDict.Remove(uniqId);
        }

        int GetUnUsedCount(string itemId) {
            return m_UnUsedFurnitureReg.ContainsKey(itemId) ? m_UnUsedFurnitureReg[itemId] : 0;
        }

        int GetOwnedCount(string itemId) {
            return m_OwnedFurnitureReg.ContainsKey(itemId) ? m_OwnedFurnitureReg[itemId] : 0;
        }

        /// <summary>
        /// Returns the key of the first spare instance whose database id matches, or null when none
        /// matches, because the default pair has a null key. Dictionary order decides which
        /// instance is chosen when several match.
        /// </summary>
        public static string GetUserFurnituerId(string databaseId) {
            return m_UnUsedFurnitureDict.FirstOrDefault(x => x.Value == databaseId).Key;
        }
    }

    /// <summary>
    /// Display data for one card: the catalogue entry, spare and in-use counts, and the id of one
    /// spare player instance, which may be null.
    /// </summary>
    public struct ShopFurniture {
        public Furniture furniture;
        public int unUsedCount;
        public int usedCount;
        public string id;

        public ShopFurniture(Furniture furniture, int unUsedCount, int usedCount, string pvtId) {
            this.furniture = furniture;
            this.unUsedCount = unUsedCount;
            this.usedCount = usedCount;
            this.id = pvtId;
        }
    }
}
