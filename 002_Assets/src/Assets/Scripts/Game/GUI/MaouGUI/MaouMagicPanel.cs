/*
 * Lists the player's magics in rows, one per element, shows the magic points, and marks the
 * selected magic with a glow. RefreshPanel reads the first three magic ids and places each magic
 * in the row chosen by its element. Each row gets callbacks that ask House to change the default
 * magic or upgrade it. After either change, the code moves the glow or rebuilds the panel.
 */
using UnityEngine;
using Domain = EldeVio.House;

namespace MaisonGUI
{
	public class MaouMagicPanel : Panel
	{
		[SerializeField]
		private UnityEngine.UI.Text m_UserMagicPts;
		[SerializeField]
		private MaouMagicLine[] magicLineObj;

		public override void Show()
		{
			base.Show();
			RefreshPanel();
		}

		private void RefreshPanel()
		{
			SetActiveMagic(House.UserDataMagic.GetSelectedMagicId());
			string[] magicIds = House.UserDataMagic.GetAllMagicIds();
			int magicPts = House.UserDataMagic.GetMagicPts();
			m_UserMagicPts.text = magicPts.ToString();
			// Exactly three ids are read, so GetAllMagicIds must return at least three.
			for (int i = 0; i < 3; ++i)
			{
				Domain.Magic magic = DataBase.Magic.GetMagic(magicIds[i]);
				int index = GetMagicLineIndex(magic.element);
				MaouMagicLine obj = magicLineObj[index];
				// Copying the id into a per-iteration local ties each closure to its own magic.
				string magicId = magic.id;
				obj.SetData(magic, magicPts, () => {
					House.UserDataMagic.ChangeDefaultMagic(magicId, () => {
						DisableAllMagic();
						magicLineObj[index].SetSelected(true);
					});
				}, () =>
				{
					// After an upgrade the whole panel is rebuilt, since the points and each row's
					// cost and button state may have changed.
					House.UserDataMagic.UpdateMagic(magicId, () => {
						RefreshPanel();
					});
				});
			}
		}

		private void SetActiveMagic(string magicId)
		{
			DisableAllMagic();
			Domain.Magic magic = DataBase.Magic.GetMagic(magicId);
			magicLineObj[GetMagicLineIndex(magic.element)].SetSelected(true);
		}

		private int GetMagicLineIndex(EldeVio.Battle.Property.Element element)
		{
			// Fire, and any element without a case, maps to row 0. Wood maps to 1 and Water to 2.
			int magicIndex = 0;
			switch (element)
			{
				case EldeVio.Battle.Property.Element.Wood: magicIndex = 1; break;
				case EldeVio.Battle.Property.Element.Water: magicIndex = 2; break;
			}
			return magicIndex;
		}

		private void DisableAllMagic()
		{
			for (int i = 0, imax = magicLineObj.Length; i < imax; ++i)
				magicLineObj[i].SetSelected(false);
		}
	}
}
