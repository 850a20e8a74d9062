/*
 * Progress bar that also animates a level label while the base class plays its level transition.
 */
using MaisonGUI;
using System;
using UnityEngine;

namespace Battle.GUI
{
    public class LevelLabelProgressBar : House.HouseSceneFusionInfoLevel
    {
        [SerializeField]
        private LabelJumping level;

        public override void UpdateTo(LevelProgressBar.Data nextLevel, Action<float> callback)
        {
            base.UpdateTo(nextLevel, delegate (float obj)
            {
                if (level != null)
                {
                    // Shows the level interpolated between start and target; e.g. going from 3 to
                    // 5 at 0.6 gives 4.2, shown as 4. The caller's callback still gets every
                    // progress value, and each call is skipped when its target is null.
                    level.LabelJump(Mathf.RoundToInt(Mathf.Lerp(initData.lvl, nextLevel.lvl, obj)).ToString());
                }
                if (callback != null)
                {
                    callback(obj);
                }
            });
        }
    }
}
