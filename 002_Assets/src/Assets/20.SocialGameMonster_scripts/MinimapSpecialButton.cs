/*
 * Gives press feedback for a button. Pointer down plays the click sound and runs a 0.16 s pulse
 * that shrinks the scale to 0.9 over 0.08 s, then restores it. Pointer up does nothing.
 */
using UnityEngine;
using System.Collections;


namespace MaisonGUI
{
	public class MinimapSpecialButton : BriteVel.MonoCached
	{

        public void pointerDown()
        {
            BriteVel.SoundPlayer.Play(Common.Sound.GetSound(Common.Sound.File.cButton));
            // A repeated press restarts the pulse.
            StopAllCoroutines();
            StartCoroutine(PushAnim());
        }

        public void pointerUp()
        {

        }
        private IEnumerator PushAnim()
        {
            float time = 0f;

            while (time < 0.16f)
            {
                time += Time.deltaTime;
                if (time < 0.08f)
                {
                    // At time 0.04 the scale is 0.95.
                    float scale = 1f - 0.1f * time / 0.08f;
                    gameObject.transform.localScale = new Vector3(scale, scale, 1f);
                }
                else
                {
                    // At time 0.12 the scale is back at 0.95, reaching 1 at 0.16.
                    float scale = 0.9f + 0.1f * (time - 0.08f) / 0.08f;
                    gameObject.transform.localScale = new Vector3(scale, scale, 1f);
                }
                yield return null;
            }
            //時間が終了したら直置き
            gameObject.transform.localScale = new Vector3(1, 1, 1);
        }
    }
}
