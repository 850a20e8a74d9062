/*
 * Shows how many enemies remain, as up to three digit sprites. Each started wave group adds
 * WaveGenerator.OverallEnemyCount to the total. Each enemy unit reported by the enemy side gets
 * this counter as a battle subscriber, and that unit's Wastead event plays a pulse clip and
 * subtracts one. All subscriptions are made in Awake.
 */
namespace Battle.GUI
{
	public class EnemyCounter : BriteVel.MonoCached, BriteVel.ISubscriberDataOnly<ObjectEvent>, BriteVel.ISubscriberDataOnly<WaveGenerator.Event>, BriteVel.ISubscriberDataOnly<UnitEnemy>
	{
		[UnityEngine.SerializeField]
		private UnityEngine.Transform image;

		[UnityEngine.SerializeField]
		private UnityEngine.AnimationClip enemyCounterClip;

		[UnityEngine.SerializeField]
		private UnityEngine.SpriteRenderer[] EnemyCountValue;

		[UnityEngine.SerializeField]
		private UnityEngine.GameObject EnemyCount;

		[UnityEngine.SerializeField]
		private UnityEngine.Sprite[] EnemyCountSprite;

		private UnityEngine.Animation enemyCounterAnimation;

		private int enemyTotal;

		void BriteVel.ISubscriberDataOnly<WaveGenerator.Event>.Event(WaveGenerator.Event eventData)
		{
			switch (eventData)
			{
			case WaveGenerator.Event.WaveGroupStarted:
				// Adds to the running total rather than replacing it, so enemies left from earlier
				// groups stay counted.
				this.enemyTotal += WaveGenerator.OverallEnemyCount;
				this.UpdateLabel();
				break;
			}
		}

		void BriteVel.ISubscriberDataOnly<UnitEnemy>.Event(UnitEnemy eventData)
		{
			eventData.SubscriberBattleAdd((BriteVel.ISubscriberDataOnly<ObjectEvent>)this);
		}

		void BriteVel.ISubscriberDataOnly<ObjectEvent>.Event(ObjectEvent eventData)
		{
			switch (eventData)
			{
			case ObjectEvent.Wastead:
				this.enemyCounterAnimation.Play("enemyCounterClip");
				this.enemyTotal--;
				this.UpdateLabel();
				break;
			}
		}

		protected override void Awake()
		{
			base.Awake();
            // Anchored 4.8 left of and 2.4 below the top-right UI corner.
            UnityEngine.Vector3 vec = BriteVel.Viewport<ViewUI>.ViewportToWorld(new UnityEngine.Vector3(1f, 1f), 8);
			vec.x -= 4.8f;
			vec.y -= 2.4f;
            Position = vec;
            // The clip is registered under the name that the Wastead handler plays.
            this.EnemyCount.AddComponent<UnityEngine.Animation>().AddClip(this.enemyCounterClip, "enemyCounterClip");
			this.enemyCounterAnimation = this.EnemyCount.GetComponent<UnityEngine.Animation>();
			WaveGenerator.SubscriberAdd((BriteVel.ISubscriberDataOnly<WaveGenerator.Event>)this);
			ConflictSideGeneric<ConflictSideEnemy, UnitEnemy>.SubscriberAdd((BriteVel.ISubscriberDataOnly<UnitEnemy>)this);
			BriteVel.Viewport<ViewUI>.AssignToView(this.gameObject, true);
		}

		/// <summary>
		/// Digits come from division and modulo: 123 gives 3, 2 and 1 for slots 0, 1 and 2. The
		/// tens and hundreds slots show only from 10 and 100, and the group moves right (x at 1.6,
		/// 2.05 or 2.5) as digits are added. EnemyCountSprite is indexed by digit, so it needs ten
		/// entries.
		/// </summary>
		private void UpdateLabel()
		{
			this.EnemyCountValue[0].sprite = this.EnemyCountSprite[this.enemyTotal % 10];
			this.EnemyCountValue[1].sprite = this.EnemyCountSprite[this.enemyTotal / 10 % 10];
			this.EnemyCountValue[2].sprite = this.EnemyCountSprite[this.enemyTotal / 100 % 10];
			this.EnemyCountValue[1].gameObject.SetActive(this.enemyTotal >= 10);
			this.EnemyCountValue[2].gameObject.SetActive(this.enemyTotal >= 100);
			if (this.enemyTotal >= 100)
			{
				this.EnemyCount.transform.localPosition = new UnityEngine.Vector3(2.5f, this.EnemyCount.transform.localPosition.y, this.EnemyCount.transform.localPosition.z);
			}
			else if (this.enemyTotal >= 10)
			{
				this.EnemyCount.transform.localPosition = new UnityEngine.Vector3(2.05f, this.EnemyCount.transform.localPosition.y, this.EnemyCount.transform.localPosition.z);
			}
			else
			{
				this.EnemyCount.transform.localPosition = new UnityEngine.Vector3(1.6f, this.EnemyCount.transform.localPosition.y, this.EnemyCount.transform.localPosition.z);
			}
		}
	}
}
