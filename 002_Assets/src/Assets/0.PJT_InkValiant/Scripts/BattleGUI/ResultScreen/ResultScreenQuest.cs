/*
 * Defeat result screen. Callers use the static ShowYouLose to subscribe and show it. That shows
 * the screen, restarts the lose animation, stops the music and plays the loss sound. Pressing back
 * hides the screen, sends OK to the subscribers, then clears them so the next show starts with
 * none.
 */
using System.Collections;
using System.Collections.Generic;
using Common;
using BriteVel;
using UnityEngine;
using UnityEngine.UI;

namespace Battle.GUI {
    public class ResultScreenQuest : ResultScreen<ResultScreenQuest> {

        public enum ButtonResult {
            Replay,
            OK,
        }

        [SerializeField]
        Animation anim;

        [SerializeField]
        Image loseImage;

        [SerializeField]
        Button btnBack;

        PublisherSingle<ButtonResult> publisher = new PublisherSingle<ButtonResult>();

        protected override void Awake() {
            base.Awake();
            // Registered once in Awake rather than per show, so repeated shows do not stack
            // handlers.
            btnBack.onClick.AddListener(() => {
                Activate(false);
                publisher.Send(ButtonResult.OK);
                publisher.Clear();
            });
        }

        public static void ShowYouLose(ISubscriberDataOnly<ButtonResult> subscriber) {
            instance.publisher.Add(subscriber);
            instance.ShowYouLose();
        }

        public void ShowYouLose() {
            Activate(true);
            // Stopping first keeps two animation loops from running at once.
            StopAllCoroutines();
            StartCoroutine(AnimationPlay(anim, loseImage));
            Music.Stop();
            Sound.File sound = Sound.File.bLost;
            SoundPlayer.Single single = new SoundPlayer.Single (Sound.GetSound(sound), this);
            single.Play();
        }

        IEnumerator AnimationPlay(Animation anim, Image image) {
            anim.Play();

            // The image is marked dirty at least once and then each frame while the animation
            // plays and is enabled, so the UI redraws with the animated values.
            do {
                image.SetAllDirty();
                yield return null;
            }
            while (anim.isPlaying && anim.enabled);
        }
    }
}
