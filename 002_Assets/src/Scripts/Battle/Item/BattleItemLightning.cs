/*
 * Lightning battle item: after its fullscreen animation it dims the screen and lets the player tap
 * anywhere, and each tap strikes that spot. OnScreenAnimationEnded reads radius, attack and
 * cooldown from the item's properties, shows the dark overlay and the fullscreen button, and
 * starts DurationCheck. DurationCheck fades the overlay in, keeps it on the camera and turns
 * everything off after btlItemProp.d seconds. A tap arrives through the button's Event, plays a
 * pooled bolt, damages every enemy collider within radius and starts TimeOut, which blocks further
 * taps for timeout seconds.
 */
using System.Collections;
using BriteVel;
using UnityEngine;
using EldeVio.Battle.Property;
using MGUI;
using EldeVio.Battle;

namespace Battle
{
    public class BattleItemLightning : BattleItemMono, ISubscriberDataOnly<Vector2>
    {
        // Prefabs
        [SerializeField]
        ItemEffect lightningBolt;

        // Effect Ids
        private int effectId;

        private FullscreenButton fullBtn;
        private float radius;

        private float attack;
        private float timeout;
        private bool onTimeOut;

        void ISubscriberDataOnly<Vector2>.Event(Vector2 eventData)
        {
            // Taps are ignored while a previous strike's cooldown is running.
            if(onTimeOut == false)
            {
                var effect = PoolItemDictionary<int, ItemEffect>.Fetch(effectId);
                var pos = Viewport<ViewGame>.ViewportToWorld(eventData, 3);
                effect.Position = pos;
                effect.Play();

                // Only colliders on the enemy layer are found, and those without an
                // ObjectDamageable are skipped; one DamageInfo with no attacker is shared by all
                // of them.
                var cols = Physics2D.OverlapCircleAll(pos, radius, 1 << ConflictSideEnemy.layer);
                DamageInfo damageInfo = new DamageInfo(new Attack(attack), new Element(), new DamageInfo.AttackerNone());
                for (int i = 0, iMax = cols.Length; i < iMax; i++)
                {
                    var col = cols[i];
                    var dmg = col.GetComponent<ObjectDamageable>();
                    if(dmg != null)
                    {
                        dmg.TakeDamage(damageInfo);
                    }
                }

                // Each strike starts the cooldown, so taps closer together than timeout seconds
                // strike only once.
                StartCoroutine(TimeOut());
            }
        }

        protected override Common.Sound.File introSound {
            get {
                return Common.Sound.File.bBattleItem;
            }
        }

        protected override void Awake()
        {
            base.Awake();

            // Registers the bolt prefab's key and sizes its pool at 10 at most, or fewer when the
            // average enemy count per wave is lower.
            effectId = lightningBolt.AssignUniqKey();
            WarmupItemEffectPool(new ItemEffect[] { lightningBolt }, 10);
            // The button and the overlay are built once here and reused; SetActive(false) keeps
            // them hidden until an item use ends its animation.
            fullBtn = FullscreenButton.Build(ViewUI.Layers.Last, 1.0f);
            fullBtn.SubscriberDataOnlyAdd(this);

            semiBlackScreenMat = MaterialPool.BuildMaterial(MaterialPool.Type.Color);
            semiBlackScreenMat.color = new Color(0, 0, 0, 0.5f);
            var semiBlackScreenObj = MeshGenerator.Fullscreen<ViewGame>(semiBlackScreenMat);
            semiBlackScreen = semiBlackScreenObj.transform;
            SetActive(false);
        }
        protected override void OnScreenAnimationEnded()
        {
            base.OnScreenAnimationEnded();
            SetActive(true);
            Viewport<ViewGame>.SetObjectViewPos(semiBlackScreen, new Vector3(0.5f, 0.5f), 4);
            semiBlackScreen.position += new Vector3(0, 0, 1.5f);

            radius = btlItemProp.bp.p.rA;
            attack = btlItemProp.bp.a.p;
            timeout = btlItemProp.bp.p.tA;

            // Cancels any DurationCheck or TimeOut left from an earlier use; onTimeOut is reset
            // because a cancelled TimeOut never clears it.
            StopAllCoroutines();

            onTimeOut = false;
            StartCoroutine(DurationCheck(btlItemProp.d));
        }

        private IEnumerator TimeOut()
        {
            onTimeOut = true;
            yield return new WaitForSeconds(timeout);
            onTimeOut = false;
        }

        private UnityEngine.Material semiBlackScreenMat;
        private Transform semiBlackScreen;
        private IEnumerator DurationCheck(float waitForSeconds)
        {
            var timeElapsed = 0.0f;
            var semiBlackZ = semiBlackScreen.position.z;
            // The do-while runs at least one frame, even when the duration is zero.
            do
            {
                timeElapsed += UnityEngine.Time.deltaTime;
                Vector3 blackScreenPos = Viewport<ViewGame>.CameraWorldPosition;
                blackScreenPos.z = semiBlackZ;
                semiBlackScreen.position = blackScreenPos;
                // Lerp clamps its t to 0..1, so alpha rises from 0 to 0.5 over the first 0.2 s and
                // then holds; at 0.1 s it is 0.25.
                semiBlackScreenMat.color = new Color(0, 0, 0, Mathf.Lerp(0.0f, 0.5f, timeElapsed * 5));
                yield return null;
            } while (timeElapsed < waitForSeconds);
            // Hides the overlay and the button, and also stops TimeOut, which ends this use.
            SetActive(false);
            StopAllCoroutines();
        }

        /// <summary>
        /// Shows or hides the overlay and turns the fullscreen button on or off together.
        /// </summary>
        private void SetActive(bool value)
        {
            semiBlackScreen.gameObject.SetActive(value);
            fullBtn.Activate(value, this);
        }

        private void OnDestroy()
        {
            // The material was built in Awake and is destroyed along with this item.
            Destroy(semiBlackScreenMat);
        }
    }
}
