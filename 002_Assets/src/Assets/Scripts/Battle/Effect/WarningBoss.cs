/*
 * Shows a full-screen boss warning: a half-transparent black backdrop, a looping warning sound and
 * an animation that is stepped by hand on unscaled time. Show calls Play on the scene instance,
 * which stops the music, calls TimeManager.Pause with this object and starts the stepping
 * coroutine. When the clip's normalized time reaches 1, OnAnimationEnd stops the sound, hides the
 * object, starts the boss music and calls TimeManager.Resume. Play relies on anim and soundLoop,
 * which Awake assigns.
 */
using BriteVel;
using UnityEngine;

namespace Battle.Effect
{
    [RequireComponent(typeof(Animation))]
    public class WarningBoss : SceneSingelton<WarningBoss>
    {
        private Animation anim;
        private SoundPlayer.Loop soundLoop = null;

        protected override void Awake()
        {
            base.Awake();

            var bg = MeshGenerator.Fullscreen<ViewUI>(new Color(0f, 0f, 0f, 0.5f));
            // The ScreenButton takes its bounds from the backdrop mesh, so its area matches the
            // fullscreen quad.
            bg.AddComponent<ScreenButton>().SetBound(bg.GetComponent<MeshFilter>().mesh.bounds);
            AddChild(bg.transform, new Vector3(0, 0, 0.1f));
            anim = GetComponent<Animation>();

            Viewport<ViewUI>.AssignToView(gameObject, true);
            // The object stays hidden until Play activates it.
            gameObject.SetActive(false);

            soundLoop = new SoundPlayer.Loop(this);
            soundLoop.pitchAffected = false;
        }

        public static void Show()
        {
            WarningBoss.instance.Play();
        }

        private void Play()
        {
            anim.Play();
            soundLoop.Play(Common.Sound.GetSound(Common.Sound.File.bWarning));
            TimeManager.Pause(this);

            gameObject.SetActive(true);
            Viewport<ViewUI>.SetObjectViewPos(this, new Vector3(0.5f, 0.5f, 1f), 6);

            Common.Music.Stop();
            // Stopping earlier coroutines means a second Show restarts the sequence instead of
            // running two loops that would each call OnAnimationEnd.
            StopAllCoroutines();
            StartCoroutine(Animation());
        }

        private System.Collections.IEnumerator Animation()
        {
            float time = 0;
            var animName = anim.clip.name;

            // The clip time is set from accumulated Time.unscaledDeltaTime and then applied with
            // Sample, so progress does not depend on Time.timeScale. For a 2 s clip at 60 fps, the
            // loop runs about 120 frames.
            while (anim[animName].normalizedTime < 1f)
            {
                time += Time.unscaledDeltaTime;
                anim[animName].time = time;
                anim.Sample();
                yield return time;
            }
            OnAnimationEnd();
            yield break;
        }

        private void OnAnimationEnd()
        {
            soundLoop.Stop();
            gameObject.SetActive(false);
            Common.Music.Play(Common.Music.File.bBoss);
            TimeManager.Resume(this);
        }
    }
}
