/*
 * Builds and runs the house object that takes damage in battle. Build creates an empty GameObject,
 * adds this component and hands it the intact and destroyed visuals. SetData parents them, adds a
 * box collider and a pooled material that keeps the house's texture, and resets the house to the
 * first animation frame. SetProperty gives the house its Defense, puts it on the ally side and
 * shows it intact. CalculateDamage then lowers defense.h on each hit and, at zero or below, swaps
 * to the destroyed visual and moves the house to the neutral side.
 */
using UnityEngine;
using BriteVel;
using EldeVio.Battle.Property;

namespace Battle
{
    public class BattleHouse : ObjectDamageable
    {
        const string ANIM_DAMAGE = "houseHit";
        private Defense defense;
        public override Defense PropDefense
        {
            get { return defense; }
        }

        [SerializeField]
        private GameObject house;
        [SerializeField]
        private GameObject houseDestroyed;
        private Animation houseAnimator;
        private bool isDestroy;

        private Mesh houseMesh;

        

        private BoxCollider2D houseCollider;
 
        /// <summary>
        /// Collider box shared by every house, in local units: 3.5 by 2.5, with its center shifted
        /// 0.4 along x.
        /// </summary>
        private static Vector2
            houseBoundCenter = new Vector2(0.4f, 0.0f),
            houseBoundSize = new Vector2(3.5f, 2.5f);

        public static BattleHouse Build(GameObject house, GameObject houseDestroyed)
        {
            // AddComponent runs Awake at once, before SetData has set any field.
            GameObject obj = new GameObject("house");

            var houseGameObj = obj.AddComponent<BattleHouse>();
            houseGameObj.SetData(house, houseDestroyed);

            return houseGameObj;
        }
        
        private void SetData(GameObject house, GameObject houseDestroyed)
        {
            // Passing false keeps the children's local transforms, so the positions set below are
            // relative to the house root.
            house.transform.SetParent(selfTransform, false);
            houseDestroyed.transform.SetParent(selfTransform, false);

            // The intact house sits 0.15 further along -z than the destroyed one, which stays at
            // the root.
            house.transform.localPosition = new Vector3(0.0f, 0.0f, -0.15f);
            houseDestroyed.transform.localPosition = Vector3.zero;
            
            this.house = house;
            this.houseDestroyed = houseDestroyed;

            houseCollider = gameObject.AddComponent<BoxCollider2D>();
            houseCollider.size = houseBoundSize;
            houseCollider.offset = houseBoundCenter;

            // Taken from this object's children; Reset and CalculateDamage both need it to be
            // non-null.
            houseAnimator = GetComponentInChildren<Animation>();

            // A new pooled material gets the house's own texture and is set as the renderer's
            // instance material, replacing what the renderer had.
            Material mat = MaterialPool.BuildMaterial(MaterialPool.Type.TextureXVrtColor);

            MeshRenderer meshRendererHouse = house.GetComponentInChildren<MeshRenderer>();
            Texture tex = meshRendererHouse.sharedMaterial.mainTexture;
            mat.mainTexture = tex;
            meshRendererHouse.material = mat;
            // This is sharedMesh, so SetColor changes the colors for every renderer that uses this
            // mesh.
            houseMesh = house.GetComponentInChildren<MeshFilter>().sharedMesh;

            houseDestroyed.gameObject.SetActive(false);
            Reset();
        }

        protected override void Awake()
        {
            base.Awake();
            IPoolEvent(PoolEvent.Activated);
        }

        protected override void CalculateDamage(DamageInfo damageInfo)
        {
            // Once the house is destroyed, further hits do nothing until SetProperty brings it
            // back.
            if (isDestroy)
                return;

            // Each hit subtracts attack.p from h; for example, h 10 with p 4 goes to 6, then 2,
            // then -2, and that third hit destroys the house.
            defense.h -= damageInfo.attack.p;
            GUI.DevilEmotion.SetEmotion(GUI.DevilEmotion.Type.Damage);
            houseAnimator.Play(ANIM_DAMAGE);
            if (defense.h <= 0)
            {
                
                // The flag is set before the events below, so any further hit returns early.
                isDestroy = true;
                SendEvent(ObjectEvent.Dead);
                ConflictSideNeutral.AssignObject(this);
                house.gameObject.SetActive(false);
                houseDestroyed.gameObject.SetActive(true);
                AudioClip destroySound = Common.Sound.GetSound(Common.Sound.File.bHouseDestroyed);
                SoundPlayer.Play(destroySound);
            }
        }

        /// <summary>
        /// Readies the house for a battle: a new Defense, the ally side, the intact visual shown,
        /// the destroyed flag cleared and the pose reset.
        /// </summary>
        internal void SetProperty(Defense houseDefenceproperty)
        {
            defense = houseDefenceproperty;
            ConflictSideAlly.AssignObject(this);
            house.gameObject.SetActive(true);
            isDestroy = false;
            Reset();
        }

        /// <summary>
        /// Plays the hit clip from a stopped state, samples its first frame onto the animated
        /// object and stops it, which leaves the house in the clip's starting pose without
        /// animating.
        /// </summary>
        private void Reset()
        {
            houseAnimator.Play(ANIM_DAMAGE, PlayMode.StopAll);
            houseAnimator.clip.SampleAnimation(houseAnimator.gameObject, 0.0f);
            houseAnimator.Stop();
        }

        /// <summary>
        /// Tests a world-space point against the box collider added in SetData.
        /// </summary>
        public bool IsOverlapHouse(Vector2 point)
        {
            return houseCollider.OverlapPoint(point);
        }

        public void SetColor(Color color)
        {
            // One entry per vertex, all the same color; for example, a 200-vertex mesh gets a
            // 200-entry array.
            var colors = new Color[houseMesh.vertexCount];
            for (int i = 0, iMax = colors.Length; i < iMax; i++)
            {
                colors[i] = color;
            }
            houseMesh.colors = colors;
        }
    }
}
