/*
 * Builds copies of a tenant frame prefab and fills them from a tenant. Build instantiates the
 * prefab, then SetVisibleInfo keeps only the info blocks whose flags were requested and destroys
 * the rest. SetTenant sets the name and unit icon and passes a TenantButtonInfo to each kept
 * block, and each block maps one tenant field to a sprite, a tint or a text. Selection tints the
 * icon and background gray or white.
 */
using System;
using System.Collections.Generic;
using BriteVel;
using UnityEngine;
using UnityEngine.UI;

namespace MaisonGUI {
    public class TenantButton : TenantButtonBase, IPrefabStatic {
        /// <summary>
        /// Supplies PrefabStatic with the prefab's resource path: the GUI resource folder path
        /// followed by the fixed name.
        /// </summary>
        public class Path : IPrefabStaticPath {
            #region IPrefabStaticPath 実装

            string IPrefabStaticPath.GetPath() {
                return Settings.ResourcePath.Path(Settings.ResourcePath.ResourceFolder.GUI) + "MonsterFrame";
            }

            #endregion
        }

        /// <summary>
        /// Lives on its own GameObject, created once by Build; when that object is destroyed it
        /// clears the PrefabStatic entry for TenantButton and resets the static field, so the next
        /// Build creates a new cleaner.
        /// </summary>
        public class StaticReferenceCleaner : MonoCached {

            protected override void Awake() {
                base.Awake();
                referenceCleaner = this;
            }

            void OnDestroy() {
                PrefabStatic<Path, TenantButton>.Clear();
                referenceCleaner = null;
            }
        }

        /// <summary>
        /// Carries a tenant and its room index to each block's SetData; a room index of -1 means no
        /// room, which hides the room block.
        /// </summary>
        public class TenantButtonInfo {

            public TenantButtonInfo(EldeVio.House.Tenant tenant, Int32 roomNumber) {
                this.tenant = tenant;
                this.roomNumber = roomNumber;
            }

            public EldeVio.House.Tenant tenant {
                get;
                private set;
            }

            public Int32 roomNumber {
                get;
                private set;
            }
        }

        [Flags]
        public enum Info {
            None = 0,
            Element = 0x1,
            SummonPoints = 0x2,
            Type = 0x4,
            Level = 0x8,
            Room = 0x10,
            Rarety = 0x20
        }

        /// <summary>
        /// One optional info block of the button, set up in the inspector: info selects what it
        /// shows and root is the object that is shown, hidden or destroyed.
        /// </summary>
        [Serializable]
        public class Element {

            [SerializeField]
            public Info info;
            [SerializeField]
            private GameObject root;


            public void Destroy() {
                GameObject.Destroy(root);
            }

            /// <summary>
            /// Hides the whole block when the tenant's unit id is null, so an empty slot shows none
            /// of its info; subclasses call this first and may change the visibility afterwards.
            /// </summary>
            public virtual void SetData(TenantButtonInfo tenantInfo) {
                var userTenant = tenantInfo.tenant;
                if (userTenant.ally.unit.id == null) {
                    Enable(false);
                } else {
                    Enable(true);
                }
            }

            protected void Enable(Boolean value) {
                if (root != null) {
                    root.gameObject.SetActive(value);
                }
            }

            public virtual Boolean IsValid() {
                return root != null;
            }
        }

        [Serializable]
        public class ElementSprite : Element {
            [SerializeField]
            private Image renderer;
            [SerializeField]
            private Sprite[] spriteArray;
            
            /// <summary>
            /// Type maps Meele, LongRange and Defender to 0, 1 and 2; Element maps Water, Wood and
            /// Fire to 0, 1 and 2 with red, green and blue tints; Rarety maps the strings 1 to 5 to
            /// 0 to 4. Any other value keeps index 0 and red. The tint is used only when
            /// spriteArray is empty, and otherwise spriteArray must hold enough sprites for the
            /// largest index, five for rarity.
            /// </summary>
            public override void SetData(TenantButtonInfo tenantInfo) {
                base.SetData(tenantInfo);

                var elementNum = 0;
                var color = Color.red;
                switch (info) {
                case Info.Type:
                    var tenTyp = tenantInfo.tenant;
                    switch (tenTyp.ally.unit.t) {
                    case EldeVio.Battle.Unit.Type.Meele:
                        elementNum = 0;
                        break;
                    case EldeVio.Battle.Unit.Type.LongRange:
                        elementNum = 1;
                        break;
                    case EldeVio.Battle.Unit.Type.Defender:
                        elementNum = 2;
                        break;
                    }
                    break;
                case Info.Element:
                    var tenElm = tenantInfo.tenant;
                    switch (tenElm.ally.unit.e) {
                    case EldeVio.Battle.Property.Element.Water:
                        elementNum = 0;
                        break;
                    case EldeVio.Battle.Property.Element.Wood:
                        elementNum = 1;
                        color = Color.green;
                        break;
                    case EldeVio.Battle.Property.Element.Fire:
                        elementNum = 2;
                        color = Color.blue;
                        break;
                    }
                    break;
                case Info.Rarety:
                    var tenRar = tenantInfo.tenant;
                    switch (tenRar.ally.rare) {
                    case "1":
                        elementNum = 0;
                        break;
                    case "2":
                        elementNum = 1;
                        break;
                    case "3":
                        elementNum = 2;
                        break;
                    case "4":
                        elementNum = 3;
                        break;
                    case "5":
                        elementNum = 4;
                        break;
                    }
                    break;
                }

                if (spriteArray == null || spriteArray.Length == 0) {
                    renderer.color = color;
                } else {
                    renderer.sprite = spriteArray[elementNum];
                }
            }
        }

        [Serializable]
        public class ElementText : Element {
            [SerializeField]
            private Text text;

            
            /// <summary>
            /// Level is padded to two digits, so 7 becomes 07; SummonPoints shows the ally's cost;
            /// any other info returns without touching the text.
            /// </summary>
            public override void SetData(TenantButtonInfo tenantInfo) {
                base.SetData(tenantInfo);

                var numString = string.Empty;
                switch (info) {
                case Info.Level:
                    var tenLvl = tenantInfo.tenant;
                    numString = tenLvl.lvl.ToString("00");
                    break;
                case Info.SummonPoints:
                    var spTen = tenantInfo.tenant;
                    numString = spTen.ally.cost.ToString();
                    break;
                default:
                    return;
                }
                text.text = numString;
            }

            public override bool IsValid() {
                return base.IsValid() && text != null;
            }
        }

        [Serializable]
        public class ElementTextSprite : Element {

            [SerializeField]
            private Text text;
            [SerializeField]
            private Image renderer;
            [SerializeField]
            private Sprite[] spriteArray;
            
            public override void SetData(TenantButtonInfo tenantInfo) {
                base.SetData(tenantInfo);

                var textString = string.Empty;
                var spriteNumber = 0;
                switch (info) {
                case Info.Room:
                    // Overrides the visibility set by the base call: the room block is shown only
                    // for a room index of 0 or more.
                    Enable(tenantInfo.roomNumber > -1);

                    // Indexes 0 to 3 become rooms 101 to 104, and indexes from 4 on continue from
                    // 201, so index 4 is 201 and index 6 is 203. Only room 101 uses sprite 0;
                    // every other room uses sprite 1.
                    var roomNumber = 101 + tenantInfo.roomNumber;
                    if (tenantInfo.roomNumber > 3) {
                        roomNumber = 201 + tenantInfo.roomNumber - 4;
                    }
                    textString = roomNumber.ToString();
                    spriteNumber = 0;
                    if (roomNumber != 101) {
                        spriteNumber = 1;
                    }
                    break;
                }

                // Sprite and text are each written only when assigned; for an info other than Room
                // the text is cleared and sprite 0 is shown.
                if (spriteArray != null && spriteArray.Length > 0) {
                    renderer.sprite = spriteArray[spriteNumber];
                }

                if (text != null) {
                    text.text = textString;
                }
            }
        }
        
        [SerializeField]
        private ElementSprite type;
        [SerializeField]
        private ElementSprite element;
        [SerializeField]
        private ElementText summonPoints;
        [SerializeField]
        private ElementText level;
        [SerializeField]
        private ElementTextSprite room;
        [SerializeField]
        private ElementSprite rarety;
        [SerializeField]
        private Text tenantName;
        [SerializeField]
        private Image unitIcon;
        [SerializeField]
        private Image backGround;
        /// <summary>
        /// Flags last passed to SetVisibleInfo; SetTenant fills only the blocks whose bits are all
        /// set in it.
        /// </summary>
        [SerializeField]
        private Info infoFlags;
        /// <summary>
        /// Unit id of the tenant last set, null for an empty slot; the grid operator searches
        /// buttons by it.
        /// </summary>
        public String tenantUnitId;
        private Coroutine selectionAnim;
        public Boolean selected;

        private Element[] elementArray;
        static StaticReferenceCleaner referenceCleaner;

        void IPrefabStatic.PrefabStaticEvent(PrefabStaticEventType prefabStaticEvent) {
            switch (prefabStaticEvent) {
            case BriteVel.PrefabStaticEventType.Init:
                break;
            default:
                break;
            }
        }

        public static TenantButton Build(Info infoFlags) {
            if (referenceCleaner == null) {
                referenceCleaner = new GameObject().AddComponent<StaticReferenceCleaner>();
            }
            var tenantButton = ((TenantButton) PrefabStatic<Path, TenantButton>.Prefab);
            var copyButton = GameObject.Instantiate<TenantButton>(tenantButton);
            copyButton.SetVisibleInfo(infoFlags);
            return copyButton;
        }
        
        protected override void Awake() {
            base.Awake();
            Init();
        }

        /// <summary>
        /// Builds the element list only once, so a SetVisibleInfo call made before Awake, or Awake
        /// running afterwards, does not bring back blocks already filtered out.
        /// </summary>
        private void Init() {
            if(elementArray ==null){
                elementArray = new Element[] {
                type, element, summonPoints, level, room, rarety,
            };
                selected = false;
            }
        }

        /// <summary>
        /// A block is kept when all its info bits are set and it is valid; the rest have their
        /// roots destroyed and are dropped from elementArray, so later calls can only narrow the
        /// set. With Element | Type | Rarety, only type, element and rarety remain.
        /// </summary>
        public void SetVisibleInfo(Info infoFlags) {
            Init();

            var allElements = elementArray;
            List<Element> validElementList = new List<Element>();
            for (int i = 0; i < allElements.Length; i++) {
                var element = allElements[i];
                if ((infoFlags & element.info) == element.info && element.IsValid()) {
                    validElementList.Add(element);
                } else {
                    element.Destroy();
                }
            }
            elementArray = validElementList.ToArray();
            this.infoFlags = infoFlags;
        }

        /// <summary>
        /// Does nothing when the state is unchanged; selecting tints the icon and background half
        /// gray, and deselecting stops selectionAnim if it is set and restores white.
        /// </summary>
        public virtual void Select(Boolean value) {

            if (selected == value) {
                return;
            }

            if (value) {
                SetColor(new Color(0.5f, 0.5f, 0.5f, 1f));
            } else {
                if (selectionAnim != null) {
                    StopCoroutine(selectionAnim);
                }
                SetColor(new Color(1f, 1f, 1f, 1f));
            }
            selected = value;
        }

        /// <summary>
        /// Endless loop that pulses the tint: with time starting at 1, PingPong(time, 0.5) + 0.5
        /// moves between 0.5 and 1, starting at 0.5.
        /// </summary>
        private IEnumerator<float> Animate() {
            float time = 1f;
            while (true) {
                time += Time.deltaTime;
                float val = Mathf.PingPong(time, 0.5f) + 0.5f;
                SetColor(new Color(val, val, val, 1f));
                yield return time;
            }
        }

        private void SetColor(Color color) {
            unitIcon.color = color;
            backGround.color = color;
        }

        public void SetTenant(EldeVio.House.Tenant tenant) {
            SetTenant(-1, tenant, -1);
        }

        public override void SetTenant(Int32 index, EldeVio.House.Tenant tenant, Int32 roomNumber) {
            base.SetTenant(index, tenant, roomNumber);


            if (tenantName != null) {
                tenantName.text = tenant.name;
            }

            // A null unit id marks an empty slot: the icon object is hidden, and each block's base
            // SetData hides that block too.
            tenantUnitId = tenant.ally.unit.id;
            if (tenantUnitId != null) {
                unitIcon.gameObject.SetActive(true);
                unitIcon.enabled = true;

                var icon = House.ImageManagerUnit.GetIconInstance(tenantUnitId);
                unitIcon.sprite = icon.sprite;
                unitIcon.material = icon.material;
            } else {
                unitIcon.gameObject.SetActive(false);
            }

            var par = new TenantButtonInfo(tenant, roomNumber);
            for (int i = 0; i < elementArray.Length; i++) {
                var element = elementArray[i];
                if ((infoFlags & element.info) == element.info) {
                    element.SetData(par);
                }
            }
        }
    }
}
