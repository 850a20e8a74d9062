/*
 * On button click, plays the close clip on the board's Animation; AnimCloseEvent then deactivates
 * the board.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MaisonGUI
{
    [RequireComponent(typeof(UnityEngine.UI.Button))]
    public class BulletBoard : BriteVel.MonoCached
    {
        [SerializeField]
        AnimationClip closeAnimation;

        [SerializeField]
        Animation bulletBoard;

        protected override void Awake()
        {
            base.Awake();
            GetComponent<UnityEngine.UI.Button>().onClick.AddListener(() =>
            {
                bulletBoard.Play(closeAnimation.name);
            });
        }

        /// <summary>
        /// Deactivates this object; the click handler only starts the close clip and leaves the
        /// object active.
        /// </summary>
        public void AnimCloseEvent()
        {
            gameObject.SetActive(false);
        }
    }
}
