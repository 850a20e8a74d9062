/*
 * Shows one country as a positioned button on a map, with a title, a complete or incomplete icon
 * and an optional animated lock. SetData hides both icons first, and SetFinished then turns on
 * exactly one of them. Lock creates the lock icon, Unlock plays its opening animation, and when
 * that ends the incomplete icon appears and the lock is hidden and forgotten. The last chosen lock
 * animation is kept so it can be restarted when the object is enabled again.
 */
using BriteVel;
using UnityEngine;
using UnityEngine.UI;

namespace MaisonGUI {
	public class CountryButton : MonoCached {
		const string ANIM_NAME_LOCK_IDLE = "LockIdle";
		const string ANIM_NAME_LOCK_UNLOCK = "LockUnlocked";
		[SerializeField] Text title;
		[SerializeField] GameObject iconUnComplete;
		[SerializeField] GameObject iconComplete;
		[SerializeField] Animation iconLock;
		AnimationWrapper iconLockInst;
		string currentLockAnimation;

		public enum State
		{
			Locked, Unfinished, Finished, Unlocked
		}

		public void SetData(string title, Vector2 coordinates, UnityEngine.Events.UnityAction callback) {
			iconUnComplete.SetActive(false);
			iconComplete.SetActive(false);
			this.title.text = title;
			GetComponent<RectTransform>().anchoredPosition = coordinates;
			// AddListener adds to existing listeners, so each SetData call adds one more click
			// handler.
			GetComponent<Button>().onClick.AddListener(callback);
		}

		public void SetFinished(bool value) {
			if (value) iconComplete.SetActive(true);
			else iconUnComplete.SetActive(true);
		}

		/// <summary>
		/// Restarts the remembered lock animation when the button is re-enabled; the unlock case
		/// passes the end callback again so the unlock still completes.
		/// </summary>
		void OnEnable() {
			if (iconLockInst) {
				switch (currentLockAnimation) {
					case ANIM_NAME_LOCK_IDLE:
						iconLockInst.Play(currentLockAnimation);
						break;
					case ANIM_NAME_LOCK_UNLOCK:
						iconLockInst.Play(currentLockAnimation, OnUnlockAnimationEnd);
						break;
				}
			}
		}

		public void Lock(int starNum) {
			// Each call creates a new copy of the lock prefab with an AnimationWrapper added;
			// Unlock needs this to have run first.
			iconLockInst = Instantiate(iconLock).gameObject.AddComponent<AnimationWrapper>();
			iconLockInst.GetComponentInChildren<Text>().text = starNum.ToString();
			// Passing false keeps the local layout, so the lock is placed relative to the button.
			iconLockInst.transform.SetParent(transform, false);
			iconLockInst.GetComponent<RectTransform>().anchoredPosition = new Vector3(0, 0);
			currentLockAnimation = ANIM_NAME_LOCK_IDLE;
			iconLockInst.Play(currentLockAnimation);
		}

		public void Unlock() {
			iconLockInst.gameObject.SetActive(true);
			currentLockAnimation = ANIM_NAME_LOCK_UNLOCK;
			iconLockInst.Play(currentLockAnimation, OnUnlockAnimationEnd);
		}

		void OnUnlockAnimationEnd() {
			iconUnComplete.SetActive(true);
			iconLockInst.gameObject.SetActive(false);
			// Clearing the reference stops OnEnable from replaying any lock animation later.
			iconLockInst = null;
		}
	}
}
