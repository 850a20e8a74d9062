/*
 * Displays one news entry with an optional downloaded banner and keeps its layout height matched
 * to its text. SetData picks the SD or HD banner URL from the quality setting. When a URL exists
 * it starts a texture loader that reports progress and delivers the texture through the
 * Texture2D[] Event; otherwise the banner area is collapsed. Text redraws call UpdateSize, which
 * recomputes the LayoutElement's minHeight. Close releases the loader and the downloaded texture.
 */
using BriteVel;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace MaisonGUI
{
	public class NewsListPanel : BriteVel.MonoCached, ISubscriberDataOnly<Texture2D[]>
	{
		[SerializeField]
		private RawImage bannerUI;

		[SerializeField]
		private Text loadingProgress;

		[SerializeField]
		private Text title;

		[SerializeField]
		private Text message;

		[SerializeField]
		private Image bg;

		[SerializeField]
		private Color[] bgColor;

		[SerializeField]
		private float initPanelHeight;

		private float panelHeight;

		private float textPadding = 20f;

		private Texture2D banner;

		private global::BriteVel.Asset.LoaderWWWTexture<string> textureLoader;

		protected override void Awake()
		{
			base.Awake();
			// Text heights are only known after layout rebuilds, so the height is recomputed
			// whenever either text's vertices change.
			this.title.RegisterDirtyVerticesCallback(delegate
			{
				this.UpdateSize();
			});
			this.message.RegisterDirtyVerticesCallback(delegate
			{
				this.UpdateSize();
			});
		}

		public void SetData(EldeVio.House.DailyNews.Data news, Action callback)
		{
			string names;
			if (Settings.ResourcePath.quality == Settings.ResourcePath.Quality.sd)
			{
				names = news.urlSD;
			}
			else
			{
				names = news.urlHD;
			}
			RectTransform rectTransform = this.title.rectTransform;
			// rank indexes bgColor, clamped to the last entry; with three colors, a rank of 5 uses
			// index 2.
			this.bg.color = this.bgColor[Mathf.Min(this.bgColor.Length - 1, news.rank)];
			if (names != null)
			{
				this.bannerUI.enabled = false;
				this.loadingProgress.gameObject.SetActive(true);
				this.textureLoader = new global::BriteVel.Asset.LoaderWWWTexture<string>(new string[]
				{
					names
				}, this, false);
				this.UpdateProgress(0f);
				this.textureLoader.SubscribeToUpdate(delegate(float progress)
				{
					this.UpdateProgress(progress);
				});
				this.textureLoader.Load();
				rectTransform.anchoredPosition = new Vector3(0f, -this.textPadding / 2f);
				this.panelHeight = this.initPanelHeight;
			}
			else
			{
				this.bannerUI.enabled = false;
				this.loadingProgress.gameObject.SetActive(false);
				// Without a banner, the base height is just textPadding, and the title is offset
				// by the banner height less that padding.
				this.panelHeight = this.textPadding;
				rectTransform.anchoredPosition = new Vector3(0f, this.bannerUI.rectTransform.sizeDelta.y - this.panelHeight);
			}
			this.title.text = news.title;
			this.message.text = news.message;
		}

		private void UpdateProgress(float progress)
		{
			this.loadingProgress.text = (int)(100f * progress) + "%";
		}

		private void UpdateSize()
		{
			LayoutElement component = base.gameObject.GetComponent<LayoutElement>();
			// For example, panelHeight 300, title 40, message 120 and padding 20 give a minimum
			// height of 480.
			component.minHeight = this.panelHeight + this.title.rectTransform.sizeDelta.y + this.message.rectTransform.sizeDelta.y + this.textPadding;
			// Disabling and re-enabling the component makes the layout pick up the new minHeight.
			component.enabled = false;
			component.enabled = true;
		}

		void global::BriteVel.ISubscriberDataOnly<UnityEngine.Texture2D[]>.Event(Texture2D[] texture)
		{
			// Only the first texture is used, since the loader was given a single URL.
			this.banner = texture[0];
			this.bannerUI.texture = this.banner;
			this.loadingProgress.gameObject.SetActive(false);
			this.bannerUI.enabled = true;
		}

		public void Close()
		{
			this.DestroyTextureLoader();
		}

		private void DestroyTextureLoader()
		{
			if (this.textureLoader != null)
			{
				this.textureLoader.Destroy();
				this.textureLoader = null;
			}
			UnityEngine.Object.Destroy(this.banner);
			this.banner = null;
		}
	}
}
