/*
 * Slides a GUI object into its resting place when the battle's first phase begins. Awake attaches
 * a 0.75-second Bezier position interpolator and subscribes to BattleField phases and InitBattle
 * flags. Full initialization records the current position as the end point and the position plus
 * offset as the start. It then hides the object until Phase.First shows it and plays the slide.
 */
using BriteVel;
using UnityEngine;

namespace Battle.GUI
{
	public class GUIIntroInterpolator : MonoCached, ISubscriberDataOnly<BattleField.Phase>, ISubscriberDataOnly<InitBattle.IniFlags>
	{
		[SerializeField]
		private Vector3 offset;

		private InterpolatorPosition posInterpolator;

		void ISubscriberDataOnly<BattleField.Phase>.Event(BattleField.Phase eventData)
		{
			switch (eventData)
			{
				case BattleField.Phase.First:
					base.gameObject.SetActive(true);
					posInterpolator.Play();
					break;
			}
		}

		void ISubscriberDataOnly<InitBattle.IniFlags>.Event(InitBattle.IniFlags initFlag)
		{
			switch (initFlag)
			{
				case InitBattle.IniFlags.All:
					{
						Vector3 position = selfTransform.position;
						Vector3 startPosition = position + offset;
						// Z is kept so that only x and y move and the draw depth stays the same.
						startPosition.z = position.z;
						posInterpolator.From = startPosition;
						posInterpolator.To = selfTransform.position;
						base.gameObject.SetActive(false);
						break;
					}
			}
		}

		protected override void Awake()
		{
			base.Awake();
			posInterpolator = base.gameObject.AddComponent<InterpolatorPosition>();
			// The control point heights rise past 1 to 1.1, dip to 0.985 and settle at 1, so the
			// object overshoots its target before coming to rest.
			FunctionBezier function = new FunctionBezier(
				new Bezier(new Bezier.Point[4]
					{
						new Bezier.Point(new Vector3(-0.1f, -0.1f), Vector3.zero, new Vector3(0.1f, 0.1f)),
					new Bezier.Point(new Vector3(0.75f, 1.1f), new Vector3(0.8f, 1.1f), new Vector3(0.85f, 1.1f)),
					new Bezier.Point(new Vector3(0.85f, 0.985f), new Vector3(0.9f, 0.985f), new Vector3(0.95f, 0.985f)),
					new Bezier.Point(new Vector3(0.95f, 1f), new Vector3(1f, 1f), new Vector3(1.05f, 1f))
					}));
			posInterpolator.time = 0.75f;
			posInterpolator.function = function;
			BattleField.AddSubscriber(this);
			InitBattle.SubscriberAdd(this);
		}
	}
}
