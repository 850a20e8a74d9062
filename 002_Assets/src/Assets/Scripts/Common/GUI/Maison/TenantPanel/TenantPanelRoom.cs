/*
 * Tenant panel for one room slot that opens room editing for its stored index when clicked, and
 * shows a plate and a number for that index.
 */
using UnityEngine.UI;
using UnityEngine;

namespace MaisonGUI
{
	public class TenantPanelRoom : TenantPanelOneButton
	{
		[SerializeField] Image[] roomNumberPlate;
		[SerializeField] Text roonNumberText;

		int index;

		protected void Start()
		{

			// The lambda reads the index field at click time, so it always follows the latest
			// SetRoomData.
			SubscribeOnClick(()=> 
			{
				PanelRoomEdit.ShowToEdit(index);
			});
		}

		public void SetRoomData(int index, House.UserDataRoom.Data roomData)
		{
			SetData(roomData.tenant.name, roomData.tenant);
			this.index = index;
			if (index == 0)
			{
				roomNumberPlate[0].gameObject.SetActive(true);
				roomNumberPlate[1].gameObject.SetActive(false);
			} else {
				roomNumberPlate[0].gameObject.SetActive(false);
				roomNumberPlate[1].gameObject.SetActive(true);

			}
			// The field keeps the original index before the parameter is shifted. Indexes 0 to 3
			// give 101 to 104; 4 and above give 201 plus the index minus 4, so index 5 gives 202.
			int id=101+index;
			if (index>3)
			{
				index-=4;
				id=201+index;
			}
			roonNumberText.text = id.ToString();
		}
	}
}
