/*
 * Displays a single room card: the tenant frame, a number plate, the element icon and tint, and a
 * tenant summary. A container calls SetRoomData with the room index and data. The stored index is
 * later read by the edit button, which opens the room editor for that room. Awake first sets the
 * tenant frame's visible info to None.
 */
using EldeVio.Battle.Property;
using EldeVio.House;
using UnityEngine;
using UnityEngine.UI;

namespace MaisonGUI
{
    public class PanelRoomBoard : BriteVel.MonoCached
    {
        [SerializeField]
        private TenantButton tenantFrame;

        [SerializeField]
        private Button editButton;

        [SerializeField]
        private TenantDetailInfo tenantDetail;

        /// <summary>
        /// Expects two plates: element 0 for the first room, element 1 for every other room.
        /// </summary>
        [SerializeField]
        private Image[] roomNumberPlate;

        [SerializeField]
        private Text roonNumberText;

        /// <summary>
        /// Text per room index; it needs an entry for every index SetRoomData can receive.
        /// </summary>
        [SerializeField]
        private string[] roomNumber;

        /// <summary>
        /// Expects three icons in Fire, Water, Wood order, matching the switch in SetRoomData.
        /// </summary>
        [SerializeField]
        private GameObject[] elementIcon;

        [SerializeField]
        private Image ColorTexture;

        [SerializeField]
        private Image DotsTexture;

        private int index = 0;

        #region 색 변수
        /// <summary>
        /// These initializers are only defaults; values saved in the Inspector take precedence.
        /// </summary>
        [SerializeField]
        private Color fire = new Color (249f / 255f, 130f / 255f, 129f / 255f);
        [SerializeField]
        private Color water = new Color (187f / 255f, 213f / 255f, 1f);
        [SerializeField]
        private Color wood = new Color (126f / 255f, 186f / 255f, 126f / 255f);
        [SerializeField]
        private Color none = new Color (0.5f, 0.5f, 0.5f);
        #endregion

        protected override void Awake ()
        {
            base.Awake ();
            tenantFrame.SetVisibleInfo (TenantButton.Info.None);
        }

        protected void Start ()
        {
            // The lambda reads the index field at click time, so it follows the latest SetRoomData
            // call rather than the value at Start.
            editButton.onClick.AddListener (() =>
            {
                PanelRoomEdit.ShowToEdit (index);
            });
        }

        public void SetRoomData (int index, House.UserDataRoom.Data roomData)
        {
            tenantFrame.SetTenant (index, roomData.tenant, index);
            this.index = index;

            // Room 0 gets its own plate; every later index shares the second plate.
            if (index == 0)
            {
                roomNumberPlate [0].gameObject.SetActive (true);
                roomNumberPlate [1].gameObject.SetActive (false);
            }
            else
            {
                roomNumberPlate [0].gameObject.SetActive (false);
                roomNumberPlate [1].gameObject.SetActive (true);
            }
            // Exactly one icon is shown per known element, and both textures get the same color.
            // Any other value hides all three icons and uses the none color.
            switch (roomData.tenant.ally.unit.e)
            {
                case Element.Fire:
                    elementIcon [0].SetActive (true);
                    elementIcon [1].SetActive (false);
                    elementIcon [2].SetActive (false);
                    ColorTexture.color = fire;
                    DotsTexture.color = fire;
                    break;
                case Element.Water:
                    elementIcon [0].SetActive (false);
                    elementIcon [1].SetActive (true);
                    elementIcon [2].SetActive (false);
                    ColorTexture.color = water;
                    DotsTexture.color = water;
                    break;
                case Element.Wood:
                    elementIcon [0].SetActive (false);
                    elementIcon [1].SetActive (false);
                    elementIcon [2].SetActive (true);
                    ColorTexture.color = wood;
                    DotsTexture.color = wood;
                    break;
                default:
                    elementIcon [0].SetActive (false);
                    elementIcon [1].SetActive (false);
                    elementIcon [2].SetActive (false);
                    ColorTexture.color = none;
                    DotsTexture.color = none;
                    break;
            }
            roonNumberText.text = roomNumber [index];

            EldeVio.Battle.Ally ally = roomData.tenant.ally;

            // The summary combines the tenant's ally with the room's bonus summary, computed
            // through RoomBoard.
            tenantDetail.SetData (RoomBoard.CalculateSummary (ally, roomData.GetBonusSummary ()));
        }
    }
}
