/*
 * Shows the player's stamina, gold, friends and diamonds and counts down to the next stamina
 * point. It subscribes to resource changes in Awake and redraws on each event. While stamina is
 * below the maximum, a coroutine updates the timer every frame. Once the time is reached, it asks
 * House to update stamina until that reports success. OnDestroy removes the subscription.
 */
using BriteVel;
using BriteVel.Asset;
using EldeVio.House;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Resources = EldeVio.House.Resources;

namespace MaisonGUI {
	public class ResourcePanel : MonoCached, ISubscriberDataOnly<Resources> {
        [SerializeField] private Text stamina;
        [SerializeField] private Text staminaTimer;
        [SerializeField] private Text gold;
        [SerializeField] private Text friends;
        [SerializeField] private Text diamonds;
        
		private DateTime onePointRecoveryTime;

		void ISubscriberDataOnly<Resources>.Event(Resources eventData) {
            UpdatePanel(eventData);
        }

        protected override void Awake() {
			base.Awake();
            staminaTimer.gameObject.SetActive(false);

            House.UserDataResources.Subscribe(this);
			UpdatePanel(House.UserDataResources.GetAllRecources());
		}

        void UpdatePanel(Resources resources) {
            Resources.Stamina stamina = resources.stamina;

            this.stamina.text = stamina.stamina + "/" + House.UserDataMaou.MaxStamina;
            this.gold.text = resources.gold.ToString();
            this.friends.text = resources.friend.ToString();
            this.diamonds.text = resources.diamonds.ToString();

            // Stops any running countdown so that only one timer coroutine runs after each update.
            StopAllCoroutines();

            if (stamina.stamina < House.UserDataMaou.MaxStamina) {
				this.staminaTimer.gameObject.SetActive(true);
				// The next point arrives after the rest of the recovery interval. Example: a
				// 300000 ms interval with 120000 ms elapsed sets a time 180000 ms ahead, shown as
				// 03:00.
				onePointRecoveryTime = DateTime.UtcNow.AddMilliseconds(House.UserDataResources.StaminaRecoveryInterval - stamina.milliElapsed);

				UpdateTimerText(onePointRecoveryTime);
				StartCoroutine(StaminaTimer());
            }
            else {
                staminaTimer.gameObject.SetActive(false);
            }
		}

		/// <summary>
		/// Yielding a value that Unity does not treat as a wait instruction resumes the coroutine
		/// on the next frame, so the text refreshes every frame.
		/// </summary>
		private IEnumerator<DateTime> StaminaTimer() {
			while (onePointRecoveryTime > DateTime.UtcNow) {
				UpdateTimerText(onePointRecoveryTime);
				yield return onePointRecoveryTime;
			}

			// Polls UpdateStamina every frame until it returns true.
			while (!House.UserDataResources.UpdateStamina()) {
				UpdateTimerText(onePointRecoveryTime);
				yield return onePointRecoveryTime;
			}
		}

		/// <summary>
		/// Unity stops coroutines when the object is disabled, so the countdown restarts here. If
		/// the stored time has already passed, the coroutine goes straight to polling.
		/// </summary>
		private void OnEnable() {
			StopAllCoroutines();
			StartCoroutine(StaminaTimer());
		}

		private void UpdateTimerText(DateTime pointRecoveryTime) {
			var intervalTime = pointRecoveryTime - DateTime.UtcNow;
			// Example: 90500 ms left gives min = 1.508, so the minutes read 01 and floor(0.508 *
			// 60) gives 30, shown as 01:30.
			float min = (float)intervalTime.TotalMilliseconds / (60 * 1000);
			int minInt = Mathf.FloorToInt(min);

			staminaTimer.text = minInt.ToString("00") + ":" + Mathf.FloorToInt((min - minInt) * 60).ToString("00");
		}

		private void OnDestroy() {
			House.UserDataResources.UnSubscribe(this);
		}
	}
}
