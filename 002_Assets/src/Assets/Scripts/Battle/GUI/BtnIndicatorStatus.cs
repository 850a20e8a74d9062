using BriteVel;
using UnityEngine;

namespace Battle.GUI
{
    /// <summary>
    /// Shows or hides an in-battle marker for a button, based on ButtonUnit.State. SetStatus acts
    /// only on a change of state. Leaving OnField hides the marker and entering OnField shows it,
    /// and no other states change anything. PlayAnimation plays the named clip, or just toggles the
    /// object when the clip is missing.
    /// </summary>
    public class BtnIndicatorStatus : MonoCached
    {
        private const string ANIM_NAME_SHOW = "show";
        private const string ANIM_NAME_HIDE = "hide";

        [SerializeField]
        private Animation inBattle;

        /// <summary>
        /// This starts at the enum's default value, so a first SetStatus with that same value does
        /// nothing.
        /// </summary>
        private ButtonUnit.State curStatus;

        protected override void Awake()
        {
            base.Awake();
            inBattle.gameObject.SetActive(false);
        }

        public void SetStatus(ButtonUnit.State nextStatus)
        {
            if(curStatus != nextStatus)
            {
                switch(curStatus)
                {
                    case ButtonUnit.State.OnField:
                        // Leaving OnField is the only exit case handled. Moving between other
                        // states skips both switches and only records the new state.
                        inBattle.gameObject.SetActive(false);
                        PlayAnimation(inBattle, ANIM_NAME_HIDE);
                        break;
                }

                switch(nextStatus)
                {
                    case ButtonUnit.State.OnField:
                        inBattle.gameObject.SetActive(true);
                        PlayAnimation(inBattle, ANIM_NAME_SHOW);
                        break;
                }

                curStatus = nextStatus;
            }
        }

        private void PlayAnimation(Animation anim, string animName)
        {
            // Without a "show" or "hide" clip, visibility is set directly. Any other name with no
            // clip does nothing.
            if(anim.GetClip(animName) == null)
            {
                switch(animName)
                {
                    case ANIM_NAME_SHOW:
                        anim.gameObject.SetActive(true);
                        break;
                    case ANIM_NAME_HIDE:
                        anim.gameObject.SetActive(false);
                        break;
                }
            }
            else
            {
                anim.Play(animName);
            }
        }
    }
}
