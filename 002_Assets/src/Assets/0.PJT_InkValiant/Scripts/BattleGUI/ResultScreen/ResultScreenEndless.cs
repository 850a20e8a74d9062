/*
 * Endless-mode result screen. Show passes a Data record of last wave, elapsed time and present
 * count to the scene's instance. That instance shows the screen, sets the listed counters to zero
 * and plays the screen animation. It then stops the music, plays the clear sound and arms the back
 * button to hide the screen and run the caller's callback. A coroutine watches the animation clock
 * and, as each time mark passes, sends the matching counter to its final value.
 */
using System.Collections;
using BriteVel;
using MaisonGUI;
using UnityEngine;
using UnityEngine.UI;

namespace Battle.GUI
{
    public class ResultScreenEndless : ResultScreen<ResultScreenEndless>
    {
        /// <summary>
        /// Plain value record of one endless run's results.
        /// </summary>
        public struct Data
        {
            public int lastWave;
            public float timeElapsed;
            public int presentCount;

            public Data(int lastWave, float timeElapsed, int presentCount)
            {
                this.lastWave = lastWave;
                this.timeElapsed = timeElapsed;
                this.presentCount = presentCount;
            }
        }

        [SerializeField]
        Animation anim;

        [SerializeField]
        LabelCounter lastWaveCounter;

        [SerializeField]
        LabelCounter presentCounter;

        [SerializeField]
        LabelCounter timeElapsedCounter;

        LabelCounter[] labels;

        [SerializeField]
        Button backButton;

        protected override void Awake() {
            base.Awake();
            // The order here is the index ValueUpdate uses: index 0 gets the last wave, index 1
            // the present count; timeElapsedCounter is not in this list.
            labels = new LabelCounter[]
            {
                lastWaveCounter,
                presentCounter,
            };
        }

        public static void Show(Data data, UnityEngine.Events.UnityAction callbackBackButton)
        {
            instance.Open(data, callbackBackButton);
        }

        void Open(Data data, UnityEngine.Events.UnityAction callbackBackButton)
        {
            Activate(true);
            Common.Sound.File file = Common.Sound.File.bClear;
            // The player is built with this component as its host before the music is stopped and
            // the sound played.
            SoundPlayer.Single single = new SoundPlayer.Single(Common.Sound.GetSound(file), this);

            for (int i = 0; i < labels.Length; ++i)
            {
                labels[i].SetNumber(0);
            }
            GetComponent<Animation>().Play();
            StartCoroutine(ValueUpdate(new Data(data.lastWave, data.timeElapsed, data.presentCount)));

            Common.Music.Stop();
            single.Play();

            var backButtonClick = backButton.onClick;
            // Clearing first drops callbacks from earlier opens, so one click runs only this
            // open's callback.
            backButtonClick.RemoveAllListeners();
            backButtonClick.AddListener(() => {
                Activate(false);
                callbackBackButton.Invoke();
            });

        }

        IEnumerator ValueUpdate(Data data)
        {
            // Marks in seconds of clip time; entry i triggers labels[i].
            float[] time =
            {
                2f,
                2.33f,
            };
            bool[] passageFlag = new bool[time.Length];

            // For example, at clip time 2.1 only index 0 fires, and by 2.4 index 1 fires too. The
            // loop stops once the clip ends or stops playing, and any mark not yet passed then is
            // not applied.
            var animState = anim[anim.clip.name];
            while (animState.normalizedTime < 1f && anim.isPlaying)
            {
                var animTime = animState.time;
                for (int i = 0; i < time.Length; ++i)
                {
                    if (passageFlag[i] == false)
                    {
                        if (animTime >= time[i])
                        {
                            // The flag is set before the update, so each label is sent its target
                            // only once.
                            passageFlag[i] = true;
                            int value = 0;

                            switch(i)
                            {
                                case 0:
                                    value = data.lastWave;
                                    break;

                                case 1:
                                    value = data.presentCount;
                                    break;
                                default:
                                    break;

                            }
                            labels[i].LabelGoTo(value);
                        }
                    }
                }

                // Yielding 0 waits one frame, like yielding null.
                yield return 0;
            }
        }
    }
}
