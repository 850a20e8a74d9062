/*
 * A per-unit battle item that plays the standard battle item sound and, once its fullscreen
 * animation ends, applies its effect to every ally on the field.
 */
using BriteVel;
using UnityEngine;
using EldeVio.Battle;

namespace Battle {

    public class BattleItemCandy : BattleItemPerUnit {
        protected override Common.Sound.File introSound {
            get {
                return Common.Sound.File.bBattleItem;
            }
        }

        protected override void OnScreenAnimationEnded() {
            base.OnScreenAnimationEnded();
            ApplyOnAllAlly();
        }


    }


}
