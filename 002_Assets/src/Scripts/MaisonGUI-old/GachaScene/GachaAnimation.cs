/*
 * Plays the gacha reveal as one timeline. Awake puts every sprite and transform into its opening
 * state, then starts a coroutine that adds each frame's delta to animTime and passes that time to
 * ten per-element methods. Each method picks its branch from the elapsed time alone, so the scene
 * is a function of animTime and SetTime can jump to any point. The loop never ends: in their last
 * phase, elements either hold a fixed value or keep cycling with modulo-based pulses.
 * SetStarSprite only swaps the star artwork.
 */
using UnityEngine;
using System.Collections;

namespace MaisonGUI
{
    public class GachaAnimation : BriteVel.MonoCached
    {
        [SerializeField] Transform GachaSceneTrans;
        // マオウ
        [SerializeField] Transform MaouTrans;
        // モンスター
        [SerializeField] SpriteRenderer MonsterRenderer;
        [SerializeField] Transform MonsterTrans;
        // 扉
        [SerializeField] Transform DoorTrans;
        // 光
        [SerializeField] Transform RayTrans;
        [SerializeField] Transform LightTrans;
        [SerializeField] SpriteRenderer Black;
        [SerializeField] SpriteRenderer White;
        // 星
        [SerializeField] Transform StarParentTrans;
        [SerializeField] Sprite[] StarSprite;
		[SerializeField] SpriteRenderer[] StarRenderer;
        [SerializeField] Transform[] StarTrans;
        [SerializeField] SpriteRenderer[] SmallStarRenderer;
        [SerializeField] Transform[] SmallStarTrans;
        // グローボール
        [SerializeField] Transform GlowParentTrans;
        [SerializeField] SpriteRenderer[] GlowRenderer;
        // レアリティ
        [SerializeField] Transform RarityTrans;
        [SerializeField] SpriteRenderer[] RarityRenderer;

        // 星のスケール
        float[] starScale;
        /// <summary>
        /// Base x scales of the stars and small stars, captured once in Init, so the pulses in
        /// StarAnim multiply the original size instead of compounding on the animated scale.
        /// </summary>
        float[] smallStarScale;

        // 現在の経過時間
        float animTime;

        protected override void Awake()
        {
            base.Awake();

            // Init must run before the coroutine starts, because StarAnim reads the base scales
            // that Init records.
            Init();

            AnimStart();
        }

        private void Init()
        {
            // The monster starts as a fully black silhouette; MonsterAnim brings it to full color
            // between 6.8 and 8.8 seconds.
            MonsterRenderer.color = new Color(0f, 0f, 0f, 1f);
            Black.color = new Color(0f, 0f, 0f, 1f);
            Black.gameObject.SetActive(true);
            White.color = new Color(1f, 1f, 1f, 0f);
            White.gameObject.SetActive(true);
            // The ray, star and glow groups start hidden or at zero scale and grow in from 5
            // seconds.
            RayTrans.gameObject.SetActive(false);
            RayTrans.localScale = new Vector3(0f, 0f, 1f);
            StarParentTrans.localScale = new Vector3(0f, 0f, 1f);
            GlowParentTrans.localScale = new Vector3(0f, 0f, 1f);
            starScale = new float[StarTrans.Length];
            smallStarScale = new float[SmallStarTrans.Length];
            for(int i = 0; i < StarTrans.Length; i++)
            {
                starScale[i] = StarTrans[i].localScale.x;
                // Each star is turned 15 degrees more than the one before it, so index 3 sits at
                // 45 degrees.
                StarTrans[i].localRotation = Quaternion.Euler(0f, 0f, 15f * (float)i);
            }
            for(int i = 0; i < SmallStarTrans.Length; i++)
            {
                smallStarScale[i] = SmallStarTrans[i].localScale.x;
                SmallStarTrans[i].localRotation = Quaternion.Euler(0f, 0f, 15f * (float)i);
            }
            for(int i = 0; i < RarityRenderer.Length; i++)
            {
                RarityRenderer[i].color = new Color(1f, 1f, 1f, 0f);
            }

            // Fixed start positions; MonsterAnim's walk computes x from a base of 16.8868, the
            // same value set here.
            MaouTrans.localPosition = new Vector3(21.1666f, 4.05f, 0f);
            MonsterTrans.localPosition = new Vector3(16.8868f, 4.05f, 0f);
        }

        /// <summary>
        /// Rarity 5 selects the second star sprite. Values 0 to 4, and any value not listed, keep
        /// the first. The chosen sprite is applied to every star renderer.
        /// </summary>
        public void SetStarSprite(int rare)
        {
            var sprite = StarSprite[0];
            switch(rare)
            {
                case 0:
                case 1:
                case 2:
                case 3:
                case 4: break;
                case 5: sprite = StarSprite[1]; break;
            }
            for(int i = 0; i < StarRenderer.Length; i++)
            {
                StarRenderer[i].sprite = sprite;
            }
        }

        /// <summary>
        /// Overwrites the running clock, and the coroutine keeps adding frame time from the new
        /// value, so SetTime(11f) jumps straight to the rarity reveal. A call made after Awake
        /// holds, because the coroutine's reset to zero already ran inside StartCoroutine, up to
        /// its first yield.
        /// </summary>
        public void SetTime(float time)
        {
            animTime = time;
        }

        private void AnimStart()
        {
            StartCoroutine(Animation());
        }

        private IEnumerator Animation()
        {
            animTime = 0f;
            while(true)
            {
                // The clock advances by frame delta, so a long frame moves every element forward
                // by the same amount.
                animTime += Time.deltaTime;

                BlackAnim(animTime);
                WhiteAnim(animTime);
                GachaSceneTransAnim(animTime);
                MonsterAnim(animTime);
                DoorAnim(animTime);
                RayAnim(animTime);
                LightAnim(animTime);
                StarAnim(animTime);
                GlowBallAnim(animTime);
                RarityAnim(animTime);
                yield return null;
            }
        }

        /// <summary>
        /// Fades the black cover from opaque to clear over the first half second (alpha 0.5 at 0.25
        /// s), then holds it at zero.
        /// </summary>
        private void BlackAnim(float time)
        {
            if(time <= 0.5f)
            {
                Black.color = new Color(Black.color.r, Black.color.g, Black.color.b, 1f - 1f * (time / 0.5f));
            }
            else
            {
                Black.color = new Color(Black.color.r, Black.color.g, Black.color.b, 1f - 1f);
            }
        }
        /// <summary>
        /// Monster timeline: two 0.24-unit hops by 0.8 s, a pause, a 0.4-unit hop between 1.4 and
        /// 1.6 s, a half turn by 2.2 s, a hopping walk left until 3.0 s and a turn back by 3.4 s.
        /// It then waits until 6.8 s, when it moves to z -10 and fades from black to full color by
        /// 8.8 s.
        /// </summary>
        private void MonsterAnim(float time)
        {
            if(time <= 0.2f)
            {
                MonsterTrans.localPosition = new Vector3(MonsterTrans.localPosition.x, 4.05f + (0.24f * (time / 0.2f)), MonsterTrans.localPosition.z);
            }
            else if(time <= 0.4f)
            {
                MonsterTrans.localPosition = new Vector3(MonsterTrans.localPosition.x, 4.05f + (0.24f - 0.24f * ((time - 0.2f) / 0.2f)), MonsterTrans.localPosition.z);
            }
            else if(time <= 0.6f)
            {
                MonsterTrans.localPosition = new Vector3(MonsterTrans.localPosition.x, 4.05f + (0.24f * ((time - 0.4f) / 0.2f)), MonsterTrans.localPosition.z);
            }
            else if(time <= 0.8f)
            {
                MonsterTrans.localPosition = new Vector3(MonsterTrans.localPosition.x, 4.05f + (0.24f - 0.24f * ((time - 0.6f) / 0.2f)), MonsterTrans.localPosition.z);
            }
            else if(time <= 1.4f)
            {
                MonsterTrans.localPosition = new Vector3(MonsterTrans.localPosition.x, 4.05f, MonsterTrans.localPosition.z);
            }
            else if(time <= 1.5f)
            {
                MonsterTrans.localPosition = new Vector3(MonsterTrans.localPosition.x, 4.05f + (0.4f * ((time - 1.4f) / 0.1f)), MonsterTrans.localPosition.z);
            }
            else if(time <= 1.6f)
            {
                MonsterTrans.localPosition = new Vector3(MonsterTrans.localPosition.x, 4.05f + (0.4f - 0.4f * ((time - 1.5f) / 0.1f)), MonsterTrans.localPosition.z);
            }
            else if(time <= 2.0f)
            {
                MonsterTrans.localPosition = new Vector3(MonsterTrans.localPosition.x, 4.05f, MonsterTrans.localPosition.z);
            }
            else if(time <= 2.2f)
            {
                // Only rotation changes in this span; the position keeps whatever the previous
                // branch set.
                MonsterTrans.localRotation = Quaternion.Euler(0f, 0f + (-180f * ((time - 2.0f) / 0.2f)), 0f);
            }
            else if(time <= 3.0f)
            {
                MonsterTrans.localRotation = Quaternion.Euler(0f, -180f, 0f);
                // Moves left by 4.785101 over 0.8 s while hopping 0.19 twice. At 3.0 s, x is
                // 16.8868 - 4.785101 = 12.1017, the value the following branches pin it to.
                var moveX = 16.8868f + (-1f * 4.785101f * ((time - 2.2f) / 0.8f));
                var moveY = 0f;
                if(time <= 2.4f)
                {
                    moveY = 4.05f + (0.19f * ((time - 2.2f) / 0.2f));
                }
                else if(time <= 2.6f)
                {
                    moveY = 4.05f + 0.19f + (-0.19f * ((time - 2.4f) / 0.2f));
                }
                else if(time <= 2.8f)
                {
                    moveY = 4.05f + (0.19f * ((time - 2.6f) / 0.2f));
                }
                else if(time <= 3.0f)
                {
                    moveY = 4.05f + 0.19f + (-0.19f * ((time - 2.8f) / 0.2f));
                }
                MonsterTrans.localPosition = new Vector3(moveX, moveY, MonsterTrans.localPosition.z);
            }
            else if(time <= 3.2f)
            {
                MonsterTrans.localPosition = new Vector3(12.1017f, 4.05f, MonsterTrans.localPosition.z);
            }
            else if(time <= 3.4f)
            {
                // Rotates from 180 back to 0 degrees. A Y angle of 180 is the same facing as the
                // -180 used above, so there is no visible jump.
                MonsterTrans.localRotation = Quaternion.Euler(0f, 180f - (180f * ((time - 3.2f) / 0.2f)), 0f);
            }
            else if(time <= 6.8f)
            {
                MonsterTrans.localPosition = new Vector3(12.1017f, 4.05f, MonsterTrans.localPosition.z);
                MonsterTrans.localRotation = Quaternion.identity;
            }
            else if(time <= 8.8f)
            {
                // At 7.8 s the color is a 0.5 gray.
                MonsterTrans.localPosition = new Vector3(12.1017f, 4.05f, -10f);
                var color = 1f * ((time - 6.8f) / 2f);
                MonsterRenderer.color = new Color(color, color, color, 1f);
            }
            else
            {
                MonsterTrans.localPosition = new Vector3(12.1017f, 4.05f, -10f);
                MonsterRenderer.color = new Color(1f, 1f, 1f, 1f);
            }
        }

        /// <summary>
        /// The door is left alone until 3.5 s, moves to x -0.25 in 0.1 s and holds there. Between
        /// 5.0 and 5.1 s it slides 4 units further to -4.25. The first ramp starts from x 0,
        /// whatever the door's earlier x.
        /// </summary>
        private void DoorAnim(float time)
        {
            if(time <= 3.5f)
            {

            }
            else if(time <= 3.6f)
            {
                DoorTrans.localPosition = new Vector3(0 + (-0.25f * ((time - 3.5f) / 0.1f)), DoorTrans.localPosition.y, DoorTrans.localPosition.z);
            }
            else if(time <= 5.0f)
            {
                DoorTrans.localPosition = new Vector3(-0.25f, DoorTrans.localPosition.y, DoorTrans.localPosition.z);
            }
            else if(time <= 5.1f)
            {
                DoorTrans.localPosition = new Vector3(-0.25f + (-4f * ((time - 5f) / 0.1f)), DoorTrans.localPosition.y, DoorTrans.localPosition.z);
            }
            else
            {
                DoorTrans.localPosition = new Vector3(-0.25f - 4f, DoorTrans.localPosition.y, DoorTrans.localPosition.z);
            }
        }

        /// <summary>
        /// White flash: alpha eases in as 1 - cos over 5.0 to 5.3 s, holds at 1 until 6.8 s, then
        /// falls as 1 - sin to zero at 8.8 s, in step with the monster's color fade.
        /// </summary>
        private void WhiteAnim(float time)
        {
            if(time <= 5f)
            {
                
            }
            else if(time <= 5.3f)
            {
                // 1.57079632679 is pi/2, so the curve runs from 0 at the start of the span to 1 at
                // its end. At 5.15 s, alpha is 1 - cos(pi/4), about 0.29.
                var alpha = 1f - 1f * Mathf.Cos(1.57079632679f * ((time - 5f) / 0.3f));
                White.color = new Color(White.color.r, White.color.g, White.color.b, alpha);
            }
            else if(time <= 6.8f)
            {
                White.color = new Color(White.color.r, White.color.g, White.color.b, 1f);
            }
            else if(time <= 8.8f)
            {
                var alpha = 1f - 1f * Mathf.Sin(1.57079632679f * ((time - 6.8f) / 2f));
                White.color = new Color(White.color.r, White.color.g, White.color.b, alpha);
            }
            else
            {
                White.color = new Color(White.color.r, White.color.g, White.color.b, 0f);
            }
        }

        /// <summary>
        /// The ray grows to full size over 5.0 to 5.3 s. From 5 s on it is shown and spun once per
        /// 10 s of total time (12.5 s gives 90 degrees), so at 5 s it already starts at 180
        /// degrees.
        /// </summary>
        private void RayAnim(float time)
        {
            if(time <= 5f)
            {

            }
            else if(time <= 5.3f)
            {
                var scale = 1f - 1f * Mathf.Cos(1.57079632679f * ((time - 5f) / 0.3f));
                RayTrans.localScale = new Vector3(scale, scale, 1f);
            }
            else
            {
                RayTrans.localScale = new Vector3(1f, 1f, 1f);
            }

            if(time >= 5f)
            {
                RayTrans.gameObject.SetActive(true);
                var rot = (time % 10f) / 10f * 360f;
                RayTrans.localRotation = Quaternion.Euler(0f, 0f, rot);
            }
        }

        /// <summary>
        /// After 5 s the light pulses between half and full scale on a 3 s cycle of total time. At
        /// 5 s the phase is 2, so it starts at about 0.83 and shrinking.
        /// </summary>
        private void LightAnim(float time)
        {
            if(time >= 5f)
            {
                var scale = 0f;
                time %= 3f;
                if(time <= 1.5f)
                {
                    scale = 0.5f + (0.5f * (time / 1.5f));
                }
                else
                {
                    scale = 1f - (0.5f * ((time - 1.5f) / 1.5f));
                }
                LightTrans.localScale = new Vector3(scale, scale, 1f);
            }
        }

        /// <summary>
        /// The star group scales in over 5.0 to 5.2 s. After that, each star pulses on its own
        /// phase: stars are offset 1.2 s per index on a 5 s cycle (0.75 to 1 of base scale, alpha 0
        /// to 0.75). Small stars are offset 0.8 s per index on a 3 s cycle (0.5 to 1 of base scale,
        /// alpha 0 to 1).
        /// </summary>
        private void StarAnim(float time)
        {
            if(time <= 5f)
            {

            }
            else if(time <= 5.2f)
            {
                var scale = 1f - 1f * Mathf.Cos(1.57079632679f * ((time - 5f) / 0.2f));
                StarParentTrans.localScale = new Vector3(scale, scale, 1f);
            }
            else
            {
                StarParentTrans.localScale = new Vector3(1f, 1f, 1f);
            }

            if(time >= 5f)
            {
                for(int i = 0; i < StarTrans.Length; i++)
                {
                    var star = 0f;
                    var scale = 0f;
                    var timer = time + i * 1.2f;
                    timer %= 5f;
                    if(timer <= 2.5f)
                    {
                        scale = 0.75f + (0.25f * (timer / 2.5f));
                        star = 0.75f * (timer / 2.5f);
                    }
                    else
                    {
                        scale = 0.75f + (0.25f * ((5f - timer) / 2.5f));
                        star = 0.75f * ((5f - timer) / 2.5f);
                    }
                    StarTrans[i].localScale = new Vector3(starScale[i] * scale, starScale[i] * scale, 1f);
                    // Star tint takes its RGB from GlowRenderer at the same index, so GlowRenderer
                    // needs at least as many entries as StarTrans and as SmallStarTrans, and each
                    // renderer array must match its transform array.
                    StarRenderer[i].color = new Color(GlowRenderer[i].color.r, GlowRenderer[i].color.g, GlowRenderer[i].color.b, star);
                }
                for(int i = 0; i < SmallStarTrans.Length; i++)
                {
                    var star = 0f;
                    var scale = 0f;
                    var timer = time + i * 0.8f;
                    timer %= 3f;
                    if(timer <= 1.5f)
                    {
                        scale = 0.5f + (0.5f * (timer / 1.5f));
                        star = 1f * (timer / 1.5f);
                    }
                    else
                    {
                        scale = 0.5f + (0.5f * ((3f - timer) / 1.5f));
                        star = 1f * ((3f - timer) / 1.5f);
                    }
                    SmallStarTrans[i].localScale = new Vector3(smallStarScale[i] * scale, smallStarScale[i] * scale, 1f);
                    SmallStarRenderer[i].color = new Color(GlowRenderer[i].color.r, GlowRenderer[i].color.g, GlowRenderer[i].color.b, star);
                }
            }
        }

        /// <summary>
        /// After the group scales in, each glow ball fades in over 1 s, fades out over the next 1
        /// s, then stays invisible for 0.5 s. The 2.5 s cycle is offset 0.3 s per index. Even
        /// indices peak at alpha 1, odd ones at 0.75. Index 1 at 6 s has phase 6.3 % 2.5 = 1.3,
        /// giving alpha 0.75 * 0.7 = 0.525.
        /// </summary>
        private void GlowBallAnim(float time)
        {
            if(time <= 5f)
            {

            }
            else if(time <= 5.2f)
            {
                var scale = 1f - 1f * Mathf.Cos(1.57079632679f * ((time - 5f) / 0.2f));
                GlowParentTrans.localScale = new Vector3(scale, scale, 1f);
            }
            else
            {
                GlowParentTrans.localScale = new Vector3(1f, 1f, 1f);
            }

            if(time >= 5f)
            {
                for(int i = 0; i < GlowRenderer.Length; i++)
                {
                    var alpha = 0f;
                    var timer = time + i * 0.3f;
                    timer %= 2.5f;
                    if(timer <= 1.0f)
                    {
                        alpha = ((i % 2 == 0) ?  (1f) : (0.75f)) * (timer / 1.0f);
                    }
                    else if(timer <= 2.0f)
                    {
                        alpha = ((i % 2 == 0) ?  (1f) : (0.75f)) * ((2f - timer) / 1.0f);
                    }
                    else
                    {
                        alpha = 0f;
                    }
                    GlowRenderer[i].color = new Color(GlowRenderer[i].color.r, GlowRenderer[i].color.g, GlowRenderer[i].color.b, alpha);
                }
            }
        }

        /// <summary>
        /// Slides the whole scene from x 0 to 4 units left between 9.5 and 9.8 s, then holds it
        /// there.
        /// </summary>
        private void GachaSceneTransAnim(float time)
        {
            if(time <= 9.5f)
            {

            }
            else if(time <= 9.8f)
            {
                var move = -1f * 4f * ((time - 9.5f) / 0.3f);
                GachaSceneTrans.localPosition = new Vector3(move, GachaSceneTrans.localPosition.y, GachaSceneTrans.localPosition.z);
            }
            else
            {
                GachaSceneTrans.localPosition = new Vector3(-1f * 4f, GachaSceneTrans.localPosition.y, GachaSceneTrans.localPosition.z);
            }
        }

        /// <summary>
        /// From 11 to 11.2 s the rarity group shrinks from 1.5 to 1 scale while its renderers fade
        /// in. From 11 s on it bobs between y 12 and 12.5 on a 5 s cycle.
        /// </summary>
        private void RarityAnim(float time)
        {
            if(time <= 11f)
            {

            }
            else if(time <= 11.2f)
            {
                // At 11.1 s the scale is 1.25 and alpha is 0.5.
                var scale = 1.5f - 1f * 0.5f * ((time - 11f) / 0.2f);
                var alpha = 1f * ((time - 11f) / 0.2f);
                RarityTrans.localScale = new Vector3(scale, scale, 1f);
                for(int i = 0; i < RarityRenderer.Length; i++)
                {
                    RarityRenderer[i].color = new Color(1f, 1f, 1f, alpha);
                }
            }
            else
            {
                for(int i = 0; i < RarityRenderer.Length; i++)
                {
                    RarityRenderer[i].color = new Color(1f, 1f, 1f, 1f);
                }
            }

            if(time >= 11f)
            {
                // The bob phase comes from total time, so at 11 s the phase is 1 and y starts near
                // 12.40, already heading down to 12.
                time %= 5f;
                if(time <= 2.5f)
                {
                    var posY = 12f + (0.5f * Mathf.Cos(1.57079632679f * (time / 2.5f)));
                    RarityTrans.localPosition = new Vector3(RarityTrans.localPosition.x, posY, RarityTrans.localPosition.z);
                }
                else
                {
                    // The second half rises from 12 back to 12.5, the first half's start value, so
                    // the loop is continuous.
                    var posY = 12f + 0.5f + (-0.5f * Mathf.Cos(1.57079632679f * ((time - 2.5f) / 2.5f)));
                    RarityTrans.localPosition = new Vector3(RarityTrans.localPosition.x, posY, RarityTrans.localPosition.z);
                }
            }
        }
    }
}
