/*
 * Draws one unit slot button. Awake builds the level label and snapshots every child sprite's
 * original color. SetData fills in the sprites, the level number and a unit icon placed under a
 * fresh container. SetColor, SetActive and SetSelected then tint or animate that content. SetData
 * must run before SetActive or SetSelected, because both reset the container it creates. Tinting
 * always multiplies the colors captured in Awake, so repeated tints do not compound.
 */
namespace Battle.GUI
{
	public class ButtonUnitVisual : BriteVel.MonoCachedGeneric<ButtonUnitVisual>
	{
		public enum IconType
		{
			Common,
			Leader,
			Friend,
			Empty
		}

		/// <summary>
		/// Tint used by SetActive(true); white leaves the cached sprite colors unchanged when
		/// multiplied.
		/// </summary>
		private UnityEngine.Color colorNormal = UnityEngine.Color.white;

		/// <summary>
		/// Tint used by SetActive(false); grey halves each cached RGB channel and keeps alpha, e.g.
		/// (1,0.8,0.6,1) becomes (0.5,0.4,0.3,1).
		/// </summary>
		private UnityEngine.Color colorSelected = UnityEngine.Color.grey;

		[UnityEngine.SerializeField]
		private UnityEngine.SpriteRenderer labelBackground;

		[UnityEngine.SerializeField]
		private UnityEngine.SpriteRenderer classIconRenderer;

		[UnityEngine.SerializeField]
		private UnityEngine.SpriteRenderer elementFrameRenderer;

		[UnityEngine.SerializeField]
		private UnityEngine.SpriteRenderer levelBack;

		[UnityEngine.SerializeField]
		private UnityEngine.Transform rarety;

		[UnityEngine.SerializeField]
		private UnityEngine.SpriteRenderer raretyRenderer;

		[UnityEngine.HideInInspector]
		[UnityEngine.SerializeField]
		private BriteVel.FontGeneratorDynamic raretyLabel;

		[UnityEngine.SerializeField]
		private UnityEngine.GameObject root;

		[UnityEngine.SerializeField]
		private BtnIndicatorStatus btnIndicator;

		[UnityEngine.HideInInspector]
		[UnityEngine.SerializeField]
		private BriteVel.FontGeneratorDynamic textLevel;

		private UnityEngine.Color textLabelColor;

		/// <summary>
		/// Parallel to spriteColors: index i of both arrays refers to the same renderer, and both
		/// are filled in Awake.
		/// </summary>
		private UnityEngine.SpriteRenderer[] spriteRenderers;

		private UnityEngine.Color[] spriteColors;

		[UnityEngine.HideInInspector]
		[UnityEngine.SerializeField]
		private UnityEngine.Mesh iconMesh;

		[UnityEngine.SerializeField]
		private UnityEngine.GameObject emptyRoot;

		/// <summary>
		/// Container created by the latest SetData call; it is null until then, so ResetIcon and
		/// AnimateIcon need SetData to have run first.
		/// </summary>
		private UnityEngine.Transform allyIcon;

		private const string ANIM_NAME = "selected";

		protected override void Awake()
		{
			base.Awake();
			BriteVel.FontGenerator.Settings.DefaultOrthoSize = BriteVel.Viewport<ViewUI>.View.OrthoSize;
			BriteVel.FontGenerator.Settings settings = new BriteVel.FontGenerator.Settings("00", 0.7f);
			settings.anchor = new UnityEngine.Vector2(0.5f, 0.5f);
			// The label may already be assigned through serialization. Only when it is missing is
			// one built, parented to root at levelBack's local position and offset by -0.1 on z.
			if (this.textLevel == null)
			{
				this.textLevel = BriteVel.FontGeneratorDynamic.Build<FontType.MPlus>(settings);
				this.textLevel.SetParent(this.root.transform, this.levelBack.transform.localPosition + new UnityEngine.Vector3(0f, 0f, -0.1f));
			}
			BriteVel.FontGenerator.Preset preset = new BriteVel.FontGenerator.Preset();
			preset.SetColor(new UnityEngine.Color32(86, 55, 12, 255));
			settings.preset = preset;
			settings.lineWorldSize = 0.8f;
			this.textLevel.UpdateMesh(settings);
			this.textLevel.gameObject.transform.localScale = new UnityEngine.Vector3(0.8f, 0.8f, 1f);
			// Passing true also collects renderers on inactive children, so sprites hidden at this
			// point are still tinted later.
			this.spriteRenderers = this.root.GetComponentsInChildren<UnityEngine.SpriteRenderer>(true);
			this.spriteColors = new UnityEngine.Color[this.spriteRenderers.Length];
			this.emptyRoot.gameObject.SetActive(true);
			this.root.gameObject.SetActive(false);
			// Original colors are captured once here, so SetColor can always multiply from them
			// rather than from an earlier tint.
			for (int i = 0; i < this.spriteColors.Length; i++)
			{
				this.spriteColors[i] = this.spriteRenderers[i].color;
			}
		}

		/// <summary>
		/// Switches from the empty placeholder to the filled slot. Each call adds a new
		/// iconContainer child and points allyIcon at it, and unit must not be null.
		/// </summary>
		public void SetData(UnityEngine.Sprite classIcon, UnityEngine.Sprite elementFrame, int summonPoint, string rarety, UnityEngine.Sprite raretyStar, IconType iconType, UnitBase unit)
		{
			this.emptyRoot.gameObject.SetActive(false);
			this.root.gameObject.SetActive(true);
			this.raretyRenderer.sprite = raretyStar;
			UnityEngine.GameObject gameObject = new UnityEngine.GameObject("iconContainer");
			base.AddChild(gameObject.transform);
			UnityEngine.GameObject gameObject2 = unit.BuildUnitIcon();
			this.allyIcon = gameObject.transform;
			gameObject2.transform.parent = this.allyIcon;
			// The icon hangs 1 unit below the container's origin, so the wobble in AnimateIcon
			// swings it around that point.
			gameObject2.transform.localPosition = new UnityEngine.Vector3(0f, -1f);
			// MeshFilter.mesh gives this icon its own mesh instance, so the vertex colors written
			// by SetColor affect only this icon.
			this.iconMesh = gameObject2.GetComponent<UnityEngine.MeshFilter>().mesh;
			this.classIconRenderer.sprite = classIcon;
			this.elementFrameRenderer.sprite = elementFrame;
			this.textLevel.Text = summonPoint.ToString();
			// Leader shows the label background. Empty hides the level text, class icon and
			// background, then greys the slot through SetActive(false). Every other type hides the
			// background.
			switch (iconType)
			{
			case IconType.Leader:
				this.labelBackground.enabled = true;
				break;
			case IconType.Empty:
				this.textLevel.gameObject.SetActive(false);
				this.classIconRenderer.enabled = false;
				this.labelBackground.enabled = false;
				this.SetActive(false);
				break;
			default:
				this.labelBackground.enabled = false;
				break;
			}
		}

		/// <summary>
		/// Each cached renderer gets its original color multiplied by color, e.g. an original of
		/// (1,0.5,0.5,1) tinted grey becomes (0.5,0.25,0.25,1).
		/// </summary>
		public void SetColor(UnityEngine.Color color)
		{
			int i = 0;
			int num = this.spriteColors.Length;
			while (i < num)
			{
				this.spriteRenderers[i].color = this.spriteColors[i] * color;
				i++;
			}
			// The level text uses fixed per-channel divisors, so a white tint gives it about
			// (0.34,0.22,0.08,1).
			this.textLevel.SetColor(new UnityEngine.Color(color.r / 2.96f, color.g / 4.63f, color.b / 12.25f, color.a));
			// The mesh exists only after SetData. Every vertex gets half of color, alpha included,
			// so white becomes (0.5,0.5,0.5,0.5).
			if (this.iconMesh != null)
			{
				UnityEngine.Color color2 = new UnityEngine.Color(color.r * 0.5f, color.g * 0.5f, color.b * 0.5f, color.a * 0.5f);
				UnityEngine.Color[] colors = new UnityEngine.Color[this.iconMesh.vertexCount];
				for (int j = 0; j < colors.Length; j++)
				{
					colors[j] = color2;
				}
				this.iconMesh.colors = colors;
			}
		}

		public void SetState(ButtonUnit.State state)
		{
			this.btnIndicator.SetStatus(state);
		}

		/// <summary>
		/// true tints white and false tints grey; both first stop the animation and return the icon
		/// to rest.
		/// </summary>
		public void SetActive(bool value)
		{
			this.ResetIcon();
			if (value)
			{
				this.SetColor(this.colorNormal);
			}
			else
			{
				this.SetColor(this.colorSelected);
			}
		}

		/// <summary>
		/// Selecting starts the wobble coroutine; deselecting stops the coroutines and restores the
		/// rest pose.
		/// </summary>
		public void SetSelected(bool value)
		{
			if (value)
			{
				base.StartCoroutine(this.AnimateIcon());
			}
			else
			{
				this.ResetIcon();
			}
		}

		/// <summary>
		/// Stops every coroutine on this component, not only AnimateIcon, then zeroes the
		/// container's local position and rotation.
		/// </summary>
		private void ResetIcon()
		{
			base.StopAllCoroutines();
			this.allyIcon.localPosition = new UnityEngine.Vector3(0f, 0f, 0f);
			this.allyIcon.localRotation = UnityEngine.Quaternion.identity;
		}

		/// <summary>
		/// Runs once per frame until stopped. time advances 7.5 radians per second, so the ±20°
		/// rock repeats about every 0.84 s and the |cos| bounce between 0 and 0.75 repeats every
		/// 0.42 s. lerpTime reaches 1 after 0.5 s, easing from the rest pose into the full motion
		/// so selection does not jump.
		/// </summary>
		private System.Collections.IEnumerator AnimateIcon()
		{
			float time = 0f;
			float lerpTime = 0f;
			while (true)
			{
				time += UnityEngine.Time.deltaTime * 7.5f;
				UnityEngine.Quaternion to = UnityEngine.Quaternion.AngleAxis(20f * UnityEngine.Mathf.Sin(time), UnityEngine.Vector3.forward);
				UnityEngine.Vector3 a = new UnityEngine.Vector3(0f, UnityEngine.Mathf.Abs(UnityEngine.Mathf.Cos(time)) * 0.75f, 0f);
				if (lerpTime < 1f)
				{
					lerpTime += UnityEngine.Time.deltaTime * 2f;
					this.allyIcon.localRotation = UnityEngine.Quaternion.Lerp(UnityEngine.Quaternion.identity, to, lerpTime);
					// Vector2.Lerp drops z, so the container's local z stays 0 during the blend.
					this.allyIcon.localPosition = UnityEngine.Vector2.Lerp(new UnityEngine.Vector2(0f, 0f), a, lerpTime);
				}
				else
				{
					this.allyIcon.localRotation = to;
					this.allyIcon.localPosition = a;
				}
				yield return time;
			}
		}
	}
}
