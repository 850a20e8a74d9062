/*
 * Draws a unit as a camera-facing quad whose texture cell is picked from an atlas region by
 * rewriting the mesh UVs, and runs a two-frame flip-book on it. The region holds eight frames in
 * two columns and four rows, and each animation uses one row as an even/odd frame pair. Update
 * swaps between the two frames of the pair on a timer and switches among walk, back and front rows
 * by the direction of movement. Tinting works through vertex colors that a coroutine fades back to
 * a default. A palette is chosen through uv2.
 */
using System.Collections;
using UnityEngine;

public class UnitAnim : BriteVel.MonoCached
{
    /// <summary>
    /// Each value times two gives the even frame that starts its pair. Attack gives frame 0, Back
    /// 2, Walk 4 and Front 6. PlayAnim handles Stand and Ready2Attack on their own.
    /// </summary>
    public enum Animation
    {
        None = -1,
        Walk = 2,
        Front = 3,
        Back = 1,
        Attack = 0,
        Ready2Attack = 4,
        Stand = 5,
    }

    /// <summary>
    /// Quad width and height in world units before scale. The pivot sits at the bottom center.
    /// </summary>
    private const float SIZE = 2.56f;
    private const float SIZE_HALF = 1.28f;
    /// <summary>
    /// Compared against the y of the normalized movement direction, so only mostly vertical motion
    /// picks the back or front rows.
    /// </summary>
    private const float MOVMENT_ANIM_Y_DIFFERENSE = 0.75f;
    /// <summary>
    /// Serves both as the default seconds per frame and as the fraction of textureRect height that
    /// each of the four rows takes.
    /// </summary>
    private const float FRAME_INTERVAL = 0.25f;

    private static readonly Color DEFAULT_COLOR = new Color(0.5f, 0.5f, 0.5f, 0.5f);

    /// <summary>
    /// World position from the previous Update, used to derive the movement direction.
    /// </summary>
    private Vector2 prevPos;
    private Animation currentAnimation = Animation.None;
    private float timeIntervalWalk = FRAME_INTERVAL;
    private float timeImtervalAttack = FRAME_INTERVAL;

    [SerializeField]
    protected Mesh msh;
    [SerializeField]
    private Rect textureRect;
    [SerializeField]
    private Vector2 atlasPaletteHeight;
    /// <summary>
    /// Index from 0 to 7. Even values are the left column and odd values the right, and
    /// currentFrame / 2 gives the row.
    /// </summary>
    private int currentFrame;
    private float timeElapsed;
    [SerializeField]
    private Material mat;

    private Coroutine crColorChange;

    public struct MaterialData
    {
        public Material material { get; private set; }
        public Rect atlasGrayscaleRect { get; private set; }
        public Vector2 atlasPaletteHeight { get; private set; }

        public MaterialData(Rect atlasGrayscaleRect, Vector2 atlasPaletteHeight, Material material)
        {
            this.material = material;
            this.atlasGrayscaleRect = atlasGrayscaleRect;
            this.atlasPaletteHeight = atlasPaletteHeight;
        }
    }

    /// <summary>
    /// Builds the GameObject, mesh and renderer in code, then parks the unit on frame 6 with the
    /// component disabled until PlayAnim is called.
    /// </summary>
    public static UnitAnim BuildGameObjectWithAnimComponent(MaterialData materialData, float scale)
    { 
        var go = new GameObject("anim");
        var anim = go.AddComponent<UnitAnim>();
        anim.msh = UnitAnim.Setup(go, materialData.material, scale);
        anim.textureRect = materialData.atlasGrayscaleRect;
        anim.SetFrame(6);
        anim.Stop();
        anim.atlasPaletteHeight = materialData.atlasPaletteHeight;
        anim.mat = materialData.material;
        return anim;
    }

    /// <summary>
    /// Copies a serialized mesh so each instance can rewrite its own UVs and colors without
    /// touching the shared asset. Awake runs inside AddComponent, before msh is assigned, so
    /// objects built in code skip this step.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        if (msh != null)
        {
            msh = Instantiate(msh);
            GetComponent<MeshFilter>().mesh = msh;
        }
    }


    /// <summary>
    /// The mesh is marked dynamic because SetFrame and SetColor rewrite its UVs and colors at run
    /// time. The placeholder uv and uv2 values are overwritten by SetFrame and SetPaletteValue.
    /// </summary>
    private static Mesh Setup(GameObject go, Material material, float scale)
    {
        Mesh mesh = new Mesh();
        mesh.MarkDynamic();

        Vector3[] verts = new Vector3[]
        {
            new Vector2(-SIZE_HALF,0) * scale,
            new Vector2(-SIZE_HALF,SIZE) * scale,
            new Vector2(SIZE_HALF,SIZE) * scale,
            new Vector2(SIZE_HALF,0) * scale,
        };
        mesh.vertices = verts;
        // Two triangles, 0-1-3 and 1-2-3, cover the quad from bottom-left through top-left,
        // top-right and bottom-right.
        mesh.triangles = new[] { 0, 1, 3, 1, 2, 3 };
        var c = DEFAULT_COLOR;
        mesh.colors = new Color[] { c, c, c, c };
        mesh.uv = new Vector2[] { new Vector2(0, 0), new Vector2(0, 1), new Vector2(1, 1), new Vector2(1, 0) };
        mesh.uv2 = new Vector2[] { new Vector2(0, 0), new Vector2(0, 0), new Vector2(0, 0), new Vector2(0, 0) };
        AddRendererComponents(go, mesh, material);
        return mesh;
    }

    /// <summary>
    /// When the MeshFilter is missing, a MeshRenderer is added alongside it. Shadows, probes and
    /// reflections are turned off for the renderer.
    /// </summary>
    private static void AddRendererComponents(GameObject go, Mesh mesh, Material material)
    {
        var meshFliter = go.GetComponent<MeshFilter>();
        var meshRenderer = go.GetComponent<MeshRenderer>();
        if (meshFliter == null)
        {
            meshFliter = go.AddComponent<MeshFilter>();
            meshRenderer = go.AddComponent<MeshRenderer>();
        }
        meshFliter.mesh = mesh;
        meshRenderer.material = material;
        meshRenderer.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
        meshRenderer.reflectionProbeUsage = UnityEngine.Rendering.ReflectionProbeUsage.Off;
        meshRenderer.useLightProbes = false;
        meshRenderer.receiveShadows = false;
    }

    /// <summary>
    /// Runs only while the component is enabled, since Stop disables it.
    /// </summary>
    private void Update()
    {
        timeElapsed += Time.deltaTime;
        var pos = selfTransform.position;
        // If the unit has not moved, the difference is zero and normalizes to zero, so dir.y is 0.
        var dir = ((Vector2)pos - prevPos).normalized;
        prevPos = pos;
        var timeInterval = timeIntervalWalk;
        switch (currentAnimation)
        {
            case Animation.Walk:
                if (dir.y > MOVMENT_ANIM_Y_DIFFERENSE)
                {
                    PlayAnim(Animation.Back);
                }
                else
                {
                    if (dir.y < -MOVMENT_ANIM_Y_DIFFERENSE)
                    {
                        PlayAnim(Animation.Front);
                    }
                }
                break;
            case Animation.Back:
            case Animation.Front:
                // Near-horizontal motion, including standing still, drops Back or Front back to
                // Walk. Otherwise the direction may flip between them.
                if (Mathf.Abs(dir.y) < MOVMENT_ANIM_Y_DIFFERENSE)
                {
                    PlayAnim(Animation.Walk);
                }
                else
                {
                    switch (currentAnimation)
                    {
                        case Animation.Back:
                            if (dir.y < -MOVMENT_ANIM_Y_DIFFERENSE)
                            {
                                PlayAnim(Animation.Front);
                            }
                            break;
                        case Animation.Front:
                            if (dir.y > MOVMENT_ANIM_Y_DIFFERENSE)
                            {
                                PlayAnim(Animation.Back);
                            }
                            break;
                    }
                }
                break;
            case Animation.Attack:
                timeInterval = timeImtervalAttack;
                break;
        }
        // Swaps to the other frame of the pair: an even frame goes to +1 and an odd frame to -1.
        // For example, Walk alternates frames 4 and 5.
        if (timeElapsed >= timeInterval)
        {
            timeElapsed = 0;
            if (currentFrame % 2 == 0)
            {
                this.SetFrame(currentFrame + 1);
            }
            else
            {
                this.SetFrame(currentFrame - 1);
            }
            // Attack shows only its second frame once and then stops, which clears
            // currentAnimation so a later PlayAnim(Attack) starts it again.
            switch (currentAnimation)
            {
                case Animation.Attack:
                case Animation.Ready2Attack:
                    this.Stop();
                    break;
            }
        }
    }

    /// <summary>
    /// Asking for the animation that is already playing does nothing, so calling this every frame
    /// does not restart the timer.
    /// </summary>
    public void PlayAnim(Animation anim)
    {
        if (anim == currentAnimation)
        {
            return;
        }

        // Resetting prevPos keeps the first direction check from using a position taken before the
        // animation changed.
        prevPos = selfTransform.position;
        currentAnimation = anim;
        timeElapsed = 0;
        switch (anim)
        {
            case Animation.Stand:
                this.SetFrame(6);
                this.Resume();
                break;
            case Animation.Ready2Attack:
                this.SetFrame(1);
                this.Stop();
                break;
            default:
                this.SetFrame(2 * (int)anim);
                this.Resume();
                break;
        }
    }

    /// <summary>
    /// Setting currentAnimation to None lets the next PlayAnim call go through even when it names
    /// the previous animation.
    /// </summary>
    public void Stop()
    {
        currentAnimation = Animation.None;
        this.enabled = false;
    }

    public void Resume()
    {
        timeElapsed = 0;
        this.enabled = true;
    }

    private void SetFrame(int frameIndex)
    {
        currentFrame = frameIndex;
        SetFrame(msh, textureRect, frameIndex);
    }

    /// <summary>
    /// Worked example: textureRect min (0.5, 0) and size (0.5, 1) with frame 5. Odd frames add half
    /// the width, giving x 0.75. Row 5 / 2 = 2 gives y 0.5. The UVs then span x 0.75 to 1.0 and y
    /// 0.5 to 0.75.
    /// </summary>
    private static void SetFrame(Mesh mesh, Rect uvModtextureRect, int frameIndex)
    {
        Vector2 offset = new Vector2();
        offset.x = uvModtextureRect.min.x;
        var width = uvModtextureRect.size.x;
        var height = uvModtextureRect.size.y;
        switch(frameIndex){
            case 1: case 3: case 5: case 7:
                offset.x += 0.5f * width;
                break;
        }
        offset.y = uvModtextureRect.min.y + FRAME_INTERVAL * (frameIndex / 2) * uvModtextureRect.size.y;
        // The left vertices get the right edge of the cell, so the frame is drawn mirrored
        // horizontally.
        mesh.uv = 
            new Vector2[]
            {
                new Vector2(0.5f*width, 0)+offset, 
                new Vector2(0.5f*width,FRAME_INTERVAL*height)+offset, 
                new Vector2(0,FRAME_INTERVAL*height)+offset,
                offset,
            };
    }

    /// <summary>
    /// Makes a separate object showing one fixed frame on a copy of this mesh. Animating this
    /// component does not change it.
    /// </summary>
    public GameObject BuildFrame(int frameIndex)
    {
        var go = new GameObject(gameObject.name);
        var mesh = Instantiate(msh);
        SetFrame(mesh, textureRect, frameIndex);
        AddRendererComponents(go, mesh, gameObject.GetComponent<Renderer>().material);
        return go;
    }

    /// <summary>
    /// Returns a copy set to the given frame. The caller owns the copy and must destroy it.
    /// </summary>
    public Mesh CloneMesh(int frameIndex)
    {
        var mesh = Instantiate(msh);
        SetFrame(mesh, textureRect, frameIndex);
        return mesh;
    }

    public Material CloneMaterial()
    {
        return Instantiate(mat);
    }

    public void Reset()
    {
        if (crColorChange != null)
        {
            StopCoroutine(crColorChange);
        }
        SetColor(DEFAULT_COLOR);
    }

    /// <summary>
    /// Shows the color at once, then the coroutine runs for about fadeOut seconds back to
    /// DEFAULT_COLOR. For example, fadeOut 0.5 gives speed 2, so fadeOutTime falls from 1 to 0 in
    /// about half a second. A running fade is stopped first.
    /// </summary>
    public void SetColor(Color color, float fadeOut)
    {
        if (crColorChange != null)
        {
            StopCoroutine(crColorChange);
        }
        SetColor(color);
        crColorChange = StartCoroutine(FadeFrom(new ColorChangeData(color, 1 / fadeOut)));
        msh.colors = new Color[] { color, color, color, color };
    }

    public void SetColor(Color color)
    {
        msh.colors = new Color[] { color, color, color, color };
    }

    /// <summary>
    /// A struct kept by the coroutine: Evaluate lowers its own fadeOutTime from 1 and returns the
    /// result.
    /// </summary>
    private struct ColorChangeData
    {
        public float fadeOutTime;
        public Color colorFrom;
        public float speed;

        public ColorChangeData(Color colorFrom, float speed)
        {
            this.colorFrom = colorFrom;
            this.fadeOutTime = 1;
            this.speed = speed;
        }

        public float Evaluate()
        {
            fadeOutTime -= Time.deltaTime * speed;
            return fadeOutTime;
        }
    }

    /// <summary>
    /// fadeOutTime is the Lerp weight, so the color moves from colorFrom toward the default. The
    /// loop ends with an exact DEFAULT_COLOR.
    /// </summary>
    private IEnumerator FadeFrom(ColorChangeData colorData)
    {
        while (colorData.Evaluate() > 0)
        {
            SetColor(Color.Lerp(DEFAULT_COLOR, colorData.colorFrom, colorData.fadeOutTime));
            yield return null;
        }
        SetColor(DEFAULT_COLOR);
    }

    /// <summary>
    /// Fire, Water and Wood map to slots 1 to 3. Any other element falls back to slot 0.
    /// </summary>
    public void SetPallete(EldeVio.Battle.Property.Element element)
    {
        var index = 0;
        switch (element)
        {
            case EldeVio.Battle.Property.Element.Fire:
                index = 1;
                break;
            case EldeVio.Battle.Property.Element.Water:
                index = 2;
                break;
            case EldeVio.Battle.Property.Element.Wood:
                index = 3;
                break;

        }
        SetPalleteIndex(index);
    }

    public void SetPalleteIndex(int index)
    {
        // The index is divided by five, so slot 3 gives 0.6 of the palette range.
        SetPaletteValue(msh, (float)index / 5);
    }

    /// <summary>
    /// Every vertex gets the same uv2. x is the interpolated palette position and y is the start of
    /// the range. Example: range (0.8, 1.0) and value 0.4 give x ≈ 0.8802 and y ≈ 0.8002.
    /// </summary>
    public void SetPaletteValue(Mesh mesh, float value)
    {
        var paletteHeight = atlasPaletteHeight.y - atlasPaletteHeight.x;
        // Adds 0.1% of the range so the sample sits just inside the band rather than on its edge.
        var palletY = Mathf.Lerp(atlasPaletteHeight.x, atlasPaletteHeight.y, value) + paletteHeight * 0.001f;
        var valueY = Mathf.Lerp(atlasPaletteHeight.x, atlasPaletteHeight.y, 0f) + paletteHeight * 0.001f;
        mesh.uv2 = new Vector2[] 
        {
            new Vector2(palletY, valueY),
            new Vector2(palletY, valueY),
            new Vector2(palletY, valueY),
            new Vector2(palletY, valueY),
        };
    }

    /// <summary>
    /// Dividing the interval speeds playback up, so mulWalk 2 turns 0.25 s into 0.125 s.
    /// AnimSpeedUndo must be called with the same multipliers to restore it.
    /// </summary>
    public void AnimSpeedModify(float mulWalk, float mulAttack)
    {
        timeIntervalWalk /= mulWalk;
        timeImtervalAttack /= mulAttack;
    }

    public void AnimSpeedUndo(float mulWalk, float mulAttack)
    {
        timeIntervalWalk *= mulWalk;
        timeImtervalAttack *= mulAttack;
    }

    /// <summary>
    /// A mesh created or copied at run time is not freed with the GameObject, so it is destroyed
    /// here.
    /// </summary>
    private void OnDestroy()
    {
        Object.Destroy(msh);
    }
}
