/*
 * Shows a stage description and its reward text in two labels; EndlessDetail clears both with
 * empty strings before a selection is made.
 */
using BriteVel;
using UnityEngine;
using UnityEngine.UI;

namespace MaisonGUI
{
    public class StageDesc : MonoCached
    {
        [SerializeField]
        private Text info;

        [SerializeField]
        private Text reward;

        public void SetData(string description, string reward)
        {
            info.text = description;
            this.reward.text = reward;
        }
    }
}
