/*
 * Single-use button for a battle item. A click plays a squeeze animation, uses the item and greys
 * the icon. It also disables further clicks until SetItem loads another item.
 */
using BriteVel;
using UnityEngine;

namespace Battle.GUI
{
	public class ItemPanelButton : MonoCached
	{
		private EldeVio.Battle.BattleItem item;

		private bool isUsed;

		private SpriteRenderer spRenderer;

		private InterpolatorScale scaleInter;

		private ScreenButton screenBtn;

		private MaterialPool.MatWrapperTexture2Grayscale btnMat;

		protected override void Awake()
		{
			base.Awake();
			spRenderer = base.gameObject.AddComponent<SpriteRenderer>();
			screenBtn = spRenderer.gameObject.AddComponent<ScreenButton>();
			screenBtn.SubscribeOnClick(OnClick);
			// The clickable area is 2 by 1.5, offset 0.25 up.
			screenBtn.SetBound(new Vector2(2f, 1.5f), new Vector3(0f, 0.25f));
			scaleInter = base.gameObject.AddComponent<InterpolatorScale>();
			// Unscaled time keeps the 0.125-second squeeze to 0.8 and back running while game time
			// is slowed or stopped.
			scaleInter.unscaledDeltaTime = true;
			scaleInter.function = new FunctionExponentialInv(3f);
			scaleInter.Mode = Interpolator.PlayMode.PingPong;
			scaleInter.From = Vector3.one;
			scaleInter.To = new Vector3(0.8f, 0.8f);
			scaleInter.time = 0.125f;
			// Stays inactive until SetItem provides an item.
			screenBtn.Activate(false);
			btnMat = new MaterialPool.MatWrapperTexture2Grayscale();
			spRenderer.material = btnMat.material;
		}

		public void SetItem(EldeVio.Battle.BattleItem item)
		{
			isUsed = false;
			this.item = item;
			spRenderer.sprite = DataBase.Item.GetSprite(item.key);
			// Interpolation 0 shows the sprite without the grayscale effect; OnClick sets it to 1.
			btnMat.Interpolation = 0f;
			screenBtn.Activate(true);
		}

		private void OnClick()
		{
			// The isUsed flag blocks a second use even if another click arrives.
			if (!isUsed)
			{
				scaleInter.Play();
				BattleItem.UseItem(item);
				btnMat.Interpolation = 1f;
				isUsed = true;
				screenBtn.Activate(false);
			}
		}

		private void OnDestroy()
		{
			// Releases the material wrapper created in Awake.
			btnMat.Destroy();
		}
	}
}
