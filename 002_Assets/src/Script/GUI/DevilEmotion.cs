/*
 * Shows a single emotion bubble that follows the Devil. The static Instance lazily fetches it from
 * the pool on first use. SetEmotion either changes the shown emotion or, for NONE, calls Acquire
 * on its Pool and drops the cached reference. While active, it tracks the Devil each frame and
 * calls Acquire once its 2-second timer fires. Deactivation or destruction clears the static
 * reference, so the next SetEmotion fetches the bubble again.
 */
namespace Battle.GUI
{
	public class DevilEmotion : BriteVel.PoolItemComponent
	{
		public enum Type
		{
			NONE,
			Magic,
			Damage,
			Happy,
			Tactic
		}

		[System.Serializable]
		private struct EmotionData
		{
			public DevilEmotion.Type type;

			public int raw;
		}

		[UnityEngine.SerializeField]
		private int rawCount;

		[UnityEngine.SerializeField]
		private DevilEmotion.EmotionData[] emotions;

		private UnityEngine.Animator anim;

		/// <summary>
		/// Filled on the pool Awake event from emotions; when a type appears twice, the first entry
		/// wins.
		/// </summary>
		private System.Collections.Generic.Dictionary<DevilEmotion.Type, EmotionData> emoDic = new System.Collections.Generic.Dictionary<DevilEmotion.Type, EmotionData>();

		private DevilEmotion.Type currentEmotion;

		private BriteVel.TimerSimple onScreenTimer = new BriteVel.TimerSimple(2f, BriteVel.TimerSimple.DeltaTimeType.Normal);

		private static DevilEmotion instance;

		private static DevilEmotion Instance
		{
			get
			{
				if (instance == null)
				{
					instance = BriteVel.PoolItemDictionary<Pool.ID, Pool>.Fetch(Pool.ID.DevilEmotion).GetComponent<DevilEmotion>();
				}
				return instance;
			}
		}

		public static void SetEmotion(DevilEmotion.Type type)
		{
			switch (type)
			{
			case DevilEmotion.Type.NONE:
				Instance.GetComponent<Pool>().Acquire();
				instance = null;
				break;
			default:
				Instance.ChangeEmotion(type);
				break;
			}
		}

		/// <summary>
		/// Repeating the current emotion does nothing, so the timer is not reset. A type with no
		/// entry in emoDic throws KeyNotFoundException.
		/// </summary>
		private void ChangeEmotion(DevilEmotion.Type type)
		{
			if (this.currentEmotion != type)
			{
				this.currentEmotion = type;
				this.onScreenTimer.Reset();
				base.GetComponent<Common.SpriteSheetAnimator>().Play(this.emoDic[type].raw);
				this.anim.Play(0);
			}
		}

		private void Update()
		{
			// Fixed offset from the Devil, recomputed every frame.
			this.selfTransform.position = Devil.CurrentPosition + new UnityEngine.Vector3(-0.88f, 2f, -0.16f);
			if (this.onScreenTimer.Update())
			{
				base.GetComponent<Pool>().Acquire();
			}
		}

		private void OnDestroy()
		{
			instance = null;
		}

		public override void IPoolEvent(BriteVel.PoolEvent poolEvent)
		{
			switch (poolEvent)
			{
			case BriteVel.PoolEvent.Awake:
				for (int i = 0; i < this.emotions.Length; i++)
				{
					DevilEmotion.EmotionData emotionData = this.emotions[i];
					if (!this.emoDic.ContainsKey(emotionData.type))
					{
						this.emoDic.Add(emotionData.type, emotionData);
					}
				}
				this.anim = base.GetComponent<UnityEngine.Animator>();
                BriteVel.Viewport<ViewGame>.AssignToView(this.gameObject);
				break;
			case BriteVel.PoolEvent.Activated:
				// Cleared so the first ChangeEmotion after activation always plays, even for the
				// emotion shown last time.
				this.currentEmotion = DevilEmotion.Type.NONE;
				this.onScreenTimer.Reset();
				break;
			case BriteVel.PoolEvent.Deactivated:
				instance = null;
				break;
			}
		}
	}
}
