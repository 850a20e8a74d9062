/*
 * A confirm button with a serialized Text whose string SetLabel replaces directly.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MaisonGUI
{
    public class ConfirmButtonLabel : ConfirmButton
    {
        [SerializeField]
        private Text label;

        public void SetLabel(string labelText)
        {
            label.text = labelText;
        }

    }
}
