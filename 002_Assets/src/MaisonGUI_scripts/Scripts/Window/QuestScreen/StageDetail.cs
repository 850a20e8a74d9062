/*
 * Base for stage list windows. It keeps a list of buttons seeded with a template and grows or
 * shrinks that list to a requested count. It wires each button so that selecting one first
 * deselects all the others, and the next button calls the subclass OnConfirm.
 */
using System.Collections.Generic;

using UnityEngine;

using UnityEngine.UI;

using BriteVel;

namespace MaisonGUI
{
    public abstract class StageDetail<T> : Window where T : StageButton
    {
        [SerializeField]
        private T questButton;

        [SerializeField]
        private Button nextButton;

        protected override void Awake()
        {
            base.Awake();
            // The serialized template becomes entry 0, which BuildButtons clones, so the list is
            // not empty after Awake unless BuildButtons(0) runs.
            questButtonList.Add(questButton);
            nextButton.onClick.AddListener(() => OnConfirm());
        }

        /// <summary>
        /// Initialized at construction, so the list exists before Awake adds the template.
        /// </summary>
        protected List<T> questButtonList = new List<T>();

        protected void BuildButtons(int btnLength)
        {
            if (questButtonList.Count < btnLength)
            {
                var baseButton = questButtonList[0];
                var questList = baseButton.selfTransform.parent;

                // Example: with 1 button and btnLength 3, two clones of entry 0 are made under the
                // same parent.
                for (int i = questButtonList.Count; i < btnLength; i++)
                {
                    var btnClone = GameObject.Instantiate(baseButton);
                    btnClone.selfTransform.SetParent(questList, false);
                    questButtonList.Add(btnClone);
                }
            }
            else if (questButtonList.Count > btnLength)
            {
                for (int i = btnLength; i < questButtonList.Count; i++)
                {
                    GameObject.Destroy(questButtonList[i].gameObject);
                }
                // Example: with 4 buttons and btnLength 2, entries 2 and 3 are destroyed and then
                // removed from the list.
                questButtonList.RemoveRange(btnLength, questButtonList.Count - btnLength);
            }

            for (int i = 0, max = questButtonList.Count; i < max; i++)
            {
                // Clearing drops callbacks from an earlier build. Subclasses add their own
                // callbacks after this, so the deselection runs before them.
                questButtonList[i].SubscribersClear();
                questButtonList[i].SubscriberAdd(OnSelection);
            }
        }

        private void OnSelection()
        {
            DeselectAll();
        }

        private void DeselectAll()
        {
            for (int i = 0, max = questButtonList.Count; i < max; i++)
            {
                // Select(false) only recolours and does not invoke callbacks, so this loop does
                // not call back into OnSelection.
                questButtonList[i].Select(false);
            }
        }

        protected abstract void OnConfirm();
    }
}
