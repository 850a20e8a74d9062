/*
 * A furniture slot button that shows an item's icon and restores its starting look when cleared.
 * Awake fills in the Button and the icon Image when they are not serialized, then snapshots the
 * icon's color, sprite and type. Clear, and SetFurniture with a null item id, write that snapshot
 * back. Each Subscribe overload keeps one handler at a time, and Build creates a slot from code.
 */
using UnityEngine;
using UnityEngine.UI;
using EldeVio.House;

namespace MaisonGUI {
    [RequireComponent(typeof(Button))]
    public class FurnitureButton : BriteVel.MonoCached {
        [UnityEngine.SerializeField]
        private Image furnitureIconImage;
        [UnityEngine.SerializeField, HideInInspector]
        private Button furnitureButton;

        /// <summary>
        /// Clear needs Awake to have run first, because the default struct holds no image to reset.
        /// </summary>
        private InitImageSettings initImageState;

        struct InitImageSettings {
            public Color color;
            public Sprite sprite;
            public Image.Type imageType;
            Image image;

            public InitImageSettings(Image image)
            {
                this.image = image;
                this.color = image.color;
                this.sprite = image.sprite;
                imageType = image.type;
            }

            public void Reset()
            {
                image.color = color;
                image.sprite = sprite;
                image.type = imageType;
            }
        }

        protected override void Awake() {
            base.Awake();
            if (furnitureButton == null) {
                furnitureButton = GetComponent<Button>();
            }

            if (furnitureIconImage == null) {
                furnitureIconImage = GetComponent<Image>();
                if (furnitureIconImage == null) {
                    // When the object has no Image at all, a faint white one with alpha 0.25 is
                    // added and made the button's target graphic; slots made by Build take this
                    // path.
                    furnitureIconImage = gameObject.AddComponent<Image>();
                    furnitureIconImage.color = new Color(1f, 1f, 1f, 0.25f);
                    furnitureButton.image = furnitureIconImage;
                }
            }

            initImageState = new InitImageSettings(furnitureIconImage);

        }

        public void Subscribe(UnityEngine.Events.UnityAction action) {
            // Clearing first makes each Subscribe replace the previous handler instead of
            // stacking. The int overload passes the captured index, so a slot subscribed with 3
            // calls action(3).
            furnitureButton.onClick.RemoveAllListeners();
            furnitureButton.onClick.AddListener(action);
        }

        public void Subscribe(int index, System.Action<int> action) {
            furnitureButton.onClick.RemoveAllListeners();
            furnitureButton.onClick.AddListener(() => {
                action(index);
            });

        }

        public void SetFurniture(FurnitureItem furnitureItem) {
            if (furnitureItem.itemId == null) {
                Clear();
            } else {
                furnitureIconImage.enabled = true;
                // A non-null id shows the sprite looked up by dbId in full white as a Simple
                // image, overriding the snapshot's look until Clear.
                furnitureIconImage.sprite = House.ImageManagerFurniture.GetSprite(furnitureItem.dbId);
                furnitureIconImage.color = Color.white;
                furnitureIconImage.type = Image.Type.Simple;
            }
        }

        public void SetColor(Color color) {
            furnitureIconImage.color = color;
        }

        public void Interactible(bool value) {
            furnitureButton.interactable = value;
        }

        public void Clear() {
            initImageState.Reset();
        }

        public virtual void Select(bool value) {

        }

        static public FurnitureButton Build(string furnitureId) {
            GameObject furButtonGo = new GameObject("fur"+furnitureId);
            return furButtonGo.AddComponent<FurnitureButton>();
        }

        static public FurnitureButton Build(string furnitureId, Transform parent)
        {
            var furnitureButton = Build(furnitureId);
            // SetParent with false keeps the local values, and then the scale is forced to one.
            // The next line sets the world position, not the local one.
            furnitureButton.selfTransform.SetParent(parent, false);
            furnitureButton.selfTransform.localScale = Vector3.one;
            furnitureButton.selfTransform.position = Vector3.zero;
            return furnitureButton;
        }
    }
}
