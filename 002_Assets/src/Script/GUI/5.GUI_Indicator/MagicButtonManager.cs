/*
 * Builds the battle's magic button from the chosen magic's element, then switches this object off.
 */
using BriteVel;
using EldeVio.Battle;
using UnityEngine;

namespace Battle.GUI
{
	public class MagicButtonManager : MonoCached
	{
		[SerializeField]
		private MagicButtonVisual btnVisual;

		[SerializeField]
		private Sprite[] btnIcon;

		private void Start()
		{
			BattleSettings battleSettings = InitBattle.BattleSettings;
			MagicButtonVisual magicButtonVisual = btnVisual.Clone();
			EldeVio.Battle.Property.Element magic = DataBase.Magic.GetMagic(battleSettings.magic.id).element;
			int iconIndex = 0;
			// Icon index 1 is for Wood, 2 for Water and 0 for anything else, so btnIcon needs at
			// least three entries.
			switch (magic)
			{
				case EldeVio.Battle.Property.Element.Wood:
					iconIndex = 1;
					break;
				case EldeVio.Battle.Property.Element.Water:
					iconIndex = 2;
					break;
			}

			magicButtonVisual.SetElement(magic, btnIcon[iconIndex]);
			// The button gets a 15-second recovery, sits at the viewport origin and is parented
			// under the button panel background.
			MagicButton magicButton = MagicButton.Build(magicButtonVisual, new Vector4(0f, 0f), 15f, new EldeVio.Battle.Property.Attack(battleSettings.magic.attack.p), magic);
			ButtonPanelBackground.AddAsChild(magicButton.selfTransform);
			base.gameObject.SetActive(value: false);
		}
	}
}
