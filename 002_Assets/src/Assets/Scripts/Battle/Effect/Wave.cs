/*
 * Shows a wave-number banner. ShowNumber turns the number into text with at least two digits. It
 * maps each digit to the sprite pair at that index in numbers, so numbers needs entries for 0 to
 * 9. It writes the pairs into the matching slots of num, then activates the object and runs the
 * animation coroutine, which hides the object once the clip stops playing.
 */
using System;
using UnityEngine;

namespace Battle.Effect
{
    [RequireComponent(typeof(Animation))]
    public class Wave : BriteVel.SceneSingelton<Wave>
    {
        [SerializeField]
        private Number[] numbers;
        [SerializeField]
        private NumberRenderer[] num;
        private Animation anim;

        protected override void Awake()
        {
            base.Awake();
            anim = GetComponent<Animation>();

            BriteVel.Viewport<ViewUI>.AssignToView(gameObject, true);
            gameObject.SetActive(false);
        }

        public static void Show(int waveNumber)
        {
            Wave.instance.ShowNumber(waveNumber);
        }

        public void ShowNumber(int waveNumber)
        {
            string numText = String.Empty;
            // Example: wave 7 becomes "07" and wave 12 stays "12". Wave 123 gives three
            // characters, so num needs a third slot.
            if(waveNumber < 10) numText = "0";
            numText += waveNumber.ToString();

            int btn = 0;

            for(int i = 0; i < numText.Length; i++)
            {
                // A character that is not a digit fails TryParse, which sets btn to 0, so the 0
                // sprites are shown for it.
                int.TryParse(numText[i].ToString(), out btn);
                num[i].SetNumber(numbers[btn]);
            }
            
            gameObject.SetActive(true);
            BriteVel.Viewport<ViewUI>.SetObjectViewPos(this, new Vector3(0.5f, 0.5f, 1f), 6);
            // Stopping earlier coroutines lets a new Show restart the banner, and an old loop
            // cannot hide it partway through.
            StopAllCoroutines();
            StartCoroutine(Animation());
        }
        
        private System.Collections.IEnumerator Animation()
        {
            anim.Play();

            // The loop polls isPlaying once per frame and deactivates the banner on the first
            // frame the clip is no longer playing.
            while(anim.isPlaying)
            {
                yield return 0;
            }

            gameObject.SetActive(false);
            yield break;
        }

        [Serializable]
        private class Number
        {
            [SerializeField]
            public Sprite num;
            [SerializeField]
            public Sprite shine;
        }

        [Serializable]
        private class NumberRenderer
        {
            [SerializeField]
            private SpriteRenderer num;
            [SerializeField]
            private SpriteRenderer shine;

            public void SetNumber(Number number)
            {
                num.sprite = number.num;
                shine.sprite = number.shine;
            }
        }
    }
}
