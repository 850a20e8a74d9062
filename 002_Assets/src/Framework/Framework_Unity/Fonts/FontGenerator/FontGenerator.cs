/*
 * Lays out a string as a mesh of textured quads, one per character, on this game object.
 * UpdateMesh sizes glyphs from the camera's orthographic size and the screen height. With rich
 * text on, it first turns tags into a per-character Preset list through BuildPresetList. It then
 * wraps lines at lineMaxLength, aligns and anchors every vertex, and writes the mesh. Glyph lookup
 * and atlas requests come from the abstract methods, and font-wide measurements come from the
 * serialized Metrics. The last Settings are kept in prevSettings so the Text setter and Awake can
 * rebuild from them, and named presets live in one static dictionary shared by every generator.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace BriteVel
{
    /// <summary>
    /// Awake adds a MeshFilter if none is present and gives it the generated mesh.
    /// </summary>
    [RequireComponent(typeof(MeshRenderer))]
    public abstract class FontGenerator : MonoCachedGeneric<FontGenerator>
    {
        /// <summary>
        /// Tag syntax read by BuildPresetList. A tag opens with '&lt;', its second character picks
        /// the command, '=' characters in the value are dropped and '&gt;' ends it. Examples:
        /// &lt;c=ff0000ff&gt;, &lt;s=1.5&gt;, &lt;f=i&gt;, &lt;p=3&gt;, and a closing &lt;/...&gt;.
        /// </summary>
        private const char CHAR_BRACET_OPEN = '<';
        private const char CHAR_BRACET_CLOSE = '>';

        private const char CHAR_COLOR = 'c';
        private const char CHAR_SCALE = 's';
        private const char CHAR_PRESET = 'p';

        /// <summary>
        /// Font tag values: only the first value character is checked; 'i' turns italic on and 'r'
        /// turns it off.
        /// </summary>
        private const char CHAR_FONT = 'f';
        private const char CHAR_FONT_ITALIC = 'i';
        private const char CHAR_FONT_REGULAR = 'r';

        private const char CHAR_VALUE_SEPORATOR = '=';
        private const char CHAR_TAG_CLOSE = '/';

        /// <summary>
        /// Command chosen from the character after '&lt;'. NONE means the '&lt;' is kept as
        /// ordinary text.
        /// </summary>
        private enum PresetCommand
        {
            NONE = 0,
            TagClose,
            Color,
            Scale,
            Font,
            Preset,
        }


        #region Preset



        /// <summary>
        /// Per-character style: a factor applied to glyph size and advance, an italic flag, and
        /// four corner colors whose indices match the quad vertex order used in UpdateMesh.
        /// </summary>
        [Serializable]
        public class Preset
        {
            public float scale;
            public bool italic;
            public Color32[] Color { get; private set; }


            public Preset()
            {
                scale = 1f;
                italic = false;

                // Defaults to opaque white on all four corners at scale 1.
                Color = new Color32[4]
                {
                    new Color32(255,255,255,255),
                    new Color32(255,255,255,255),
                    new Color32(255,255,255,255),
                    new Color32(255,255,255,255)
                };
            }

            public Preset Clone()
            {
                // MemberwiseClone copies only the array reference, so a new array is built below.
                // Without it, a tag editing the clone's colors would also recolor the preset it
                // came from.
                var clone = (Preset)MemberwiseClone();

                clone.Color = new Color32[]
                {
                    Color[0],
                    Color[1],
                    Color[2],
                    Color[3]
                };

                return clone;
            }

            public void SetColor(Color32 colorSolid)
            {
                Color[0] = colorSolid;
                Color[1] = colorSolid;
                Color[2] = colorSolid;
                Color[3] = colorSolid;
            }

            /// <summary>
            /// Indices 0 and 3 take colorTop and 1 and 2 take colorBottom, giving a two-color
            /// gradient across the quad.
            /// </summary>
            public void SetColor(Color32 colorTop, Color32 colorBottom)
            {
                Color[0] = colorTop;
                Color[1] = colorBottom;
                Color[2] = colorBottom;
                Color[3] = colorTop;
            }

            public void SetColor(Color32 cLeftTop, Color32 cLeftBottom, Color32 cRightBottom, Color32 colorRigthTop)
            {
                Color[0] = cLeftTop;
                Color[1] = cLeftBottom;
                Color[2] = cRightBottom;
                Color[3] = colorRigthTop;
            }
        }

        /// <summary>
        /// Named presets for &lt;p=key&gt; tags. The dictionary is static, so a registration is
        /// seen by every generator, and the stored object itself becomes the active preset when
        /// referenced.
        /// </summary>
        private static Dictionary<int, Preset> presetDic = new Dictionary<int, Preset>();

        /// <summary>
        /// Adds the preset, or replaces the one already stored under key.
        /// </summary>
        public static void RegisterPreset(int key, Preset preset)
        {
            if (presetDic.ContainsKey(key))
                presetDic[key] = preset;
            else
                presetDic.Add(key, preset);
        }

        /// <summary>
        /// Removing a key that is not present does nothing.
        /// </summary>
        public static void RemovePreset(int key)
        {
            presetDic.Remove(key);
        }


        #endregion

        #region Settings

        /// <summary>
        /// Layout input for UpdateMesh. lineWorldSize is the line height in world units, and
        /// lineSpacing multiplies it to get the distance between lines. align runs from 0 (left) to
        /// 1 (right) for lines shorter than the longest. anchor places the pivot within the text
        /// bounds, and a lineMaxLength above 0 turns on wrapping.
        /// </summary>
        [Serializable]
        public struct Settings
        {
            /// <summary>
            /// Every constructor ends in the full one, which stores cameraOrthoSize divided by
            /// OrthoSizeDevider; for example, 10 with a divider of 2 stores 5.
            /// </summary>
            public static float DefaultOrthoSize { get; set; }
            public static float OrthoSizeDevider { get; set; }

            static Settings()
            {
                DefaultOrthoSize = 10f;
                OrthoSizeDevider = 1f;
            }

            [SerializeField] public Vector3 anchor;
            [SerializeField] public float align;
            [SerializeField] public float lineWorldSize;
            [SerializeField] public float lineSpacing;
            [SerializeField] public float lineMaxLength;

            [SerializeField] public string text;
            [SerializeField] public bool rich;

            [SerializeField] public Preset preset;

            [SerializeField] public float cameraOrthoSize;

            /// <summary>
            /// The shorter overloads default to align 0, lineSpacing 1, lineMaxLength 0 (no
            /// wrapping) and DefaultOrthoSize.
            /// </summary>
            public Settings(string text, float lineWorldSize) : this(text, lineWorldSize, new Vector3(), 0f, 1f, 0f,
                DefaultOrthoSize)
            {
            }

            public Settings(string text, float lineWorldSize, Vector3 anchor) : this(text, lineWorldSize, anchor, 0f, 1f,
                0f, DefaultOrthoSize)
            {
            }

            public Settings(string text, float lineWorldSize, Vector3 anchor, float align) : this(text, lineWorldSize,
                anchor, align, 1f, 0f, DefaultOrthoSize)
            {
            }

            public Settings(string text, float lineWorldSize, Vector3 anchor, float align, float lineSpacing) : this(
                text, lineWorldSize, anchor, align, lineSpacing, 0f, DefaultOrthoSize)
            {
            }

            public Settings(string text, float lineWorldSize, Vector3 anchor, float align, float lineSpacing,
                float lineMaxLength, float cameraOrthoSize)
            {
                this.lineMaxLength = lineMaxLength;
                this.lineSpacing = lineSpacing;
                this.align = align;
                this.anchor = anchor;
                this.lineWorldSize = lineWorldSize;

                this.text = text;
                this.cameraOrthoSize = cameraOrthoSize/OrthoSizeDevider;

                // Rich parsing is off by default and each Settings gets its own white, unscaled
                // Preset. Copies of the struct share that Preset object.
                rich = false;
                preset = new Preset();
            }
        }

        #endregion

        /// <summary>
        /// Font measurements for a font size of 1, filled by EditorRebuildMetrics; UpdateMesh
        /// multiplies them by fontSize.
        /// </summary>
        [SerializeField] protected Metrics metrics;
        [SerializeField] [HideInInspector] protected Mesh textMesh;
        /// <summary>
        /// Laid-out characters of the last build, with tags and line breaks removed, one per quad
        /// in vertex order. Subclasses walk it to rewrite UVs.
        /// </summary>
        [SerializeField] [HideInInspector] protected string text;
        /// <summary>
        /// Set true only once UpdateMesh has written the mesh; cleared at the start of each
        /// rebuild.
        /// </summary>
        [SerializeField] [HideInInspector] protected bool builded;
        /// <summary>
        /// Pixel font size computed by UpdateMesh and used for every glyph request.
        /// </summary>
        [HideInInspector] [SerializeField] protected int fontSize = 1;

        /// <summary>
        /// Corner texture coordinates per quad vertex, in the same order as vertecies. uvFlipped
        /// replaces it for glyphs whose CharacterInfo reports flipped.
        /// </summary>
        protected static readonly Vector2[] uv = new Vector2[]
        {
            new Vector2(0, 1),
            new Vector3(0, 0),
            new Vector3(1, 0),
            new Vector3(1, 1)
        };

        protected static readonly Vector2[] uvFlipped = new Vector2[]
        {
            new Vector2(1, 0),
            new Vector3(0, 0),
            new Vector3(0, 1),
            new Vector3(1, 1)
        };

        /// <summary>
        /// Italic slant: corners 0 and 3 (the y=0 edge of vertecies) move left and corners 1 and 2
        /// move right, each by ITALIC_OFFSET times the glyph height. A glyph 20 units tall shifts
        /// its two edges by 2 in opposite directions.
        /// </summary>
        private static readonly Vector3[] italicOffsets = new[]
        {
            new Vector3(-ITALIC_OFFSET, 0, 0),
            new Vector3(ITALIC_OFFSET, 0, 0),
            new Vector3(ITALIC_OFFSET, 0, 0),
            new Vector3(-ITALIC_OFFSET, 0, 0),
        };

        /// <summary>
        /// Unit quad corners in the order (0,0), (0,1), (1,1), (1,0). UpdateMesh scales them by the
        /// glyph rectangle, and its triangle indices depend on this order.
        /// </summary>
        private static readonly Vector3[] vertecies = new[]
        {
            new Vector3(0, 0, 0),
            new Vector3(0, 1, 0),
            new Vector3(1, 1, 0),
            new Vector3(1, 0, 0),
        };

        private const float ITALIC_OFFSET = 0.1f;
        /// <summary>
        /// Settings of the last UpdateMesh; Awake and the Text setter rebuild from it.
        /// </summary>
        [SerializeField] private Settings prevSettings = new Settings();

        public string Text
        {
            get { return text; }
            set
            {
                // Only the text changes; layout, preset and camera size are reused from the last
                // build.
                prevSettings.text = value;
                UpdateMesh(prevSettings);
            }
        }

        public Bounds Bounds
        {
            // These bounds are assigned explicitly in UpdateMesh, already shifted by the anchor.
            get { return textMesh.bounds; }
        }

        public abstract void EditorRebuildMetrics();
        protected abstract void RequestCharactersInTexture(string text, int size);
        protected abstract CharacterInfo GetCharacterInfo(char c, int size);

        protected override void Awake()
        {
            base.Awake();

            builded = false;

            // A new mesh is marked dynamic as a hint that it is rewritten often. A serialized mesh
            // is copied with Instantiate so this instance edits its own copy, and is then rebuilt
            // from prevSettings.
            if (textMesh == null)
            {
                textMesh = new Mesh();
                textMesh.MarkDynamic();
            }
            else
            {
                textMesh = Instantiate(textMesh);

                UpdateMesh(prevSettings);
            }

            MeshFilter mf = gameObject.GetComponent<MeshFilter>();

            if (mf == null)
                mf = gameObject.AddComponent<MeshFilter>();

            mf.mesh = textMesh;
        }

        protected virtual void OnDestroy()
        {
            // Destroys the mesh this instance created or copied in Awake.
            Destroy(textMesh);
        }

        /// <summary>
        /// Recolors without relayout. The stored preset becomes solid so later rebuilds keep the
        /// color, and every existing vertex color is overwritten, including colors set by rich
        /// tags.
        /// </summary>
        public void SetColor(Color color)
        {
            prevSettings.preset.SetColor(color);

            var vcs = new Color[textMesh.vertexCount];

            for (int i = 0; i < vcs.Length; i++)
            {
                vcs[i] = color;
            }

            textMesh.colors = vcs;
        }

        /// <summary>
        /// Rebuilds the whole mesh in three passes: per-character quad layout with wrapping, then
        /// measurement of lines and bounds, then a pass applying alignment and anchor offsets. The
        /// settings are stored only after the mesh is written.
        /// </summary>
        public void UpdateMesh(Settings settings)
        {
            builded = false;
            text = settings.text;

            // World units per screen pixel. For example, cameraOrthoSize 10 over a 1000-pixel
            // screen gives 0.01.
            var cameraHeightMetrics = settings.cameraOrthoSize/Screen.height;

            // Pixel size that makes one line lineWorldSize tall on screen. With lineWorldSize 1,
            // fontFullHeight 1.2 and 0.01 units per pixel, this is ceil(83.3) = 84.
            fontSize = Mathf.CeilToInt(settings.lineWorldSize/metrics.fontFullHeight/cameraHeightMetrics);
            RequestCharactersInTexture(text, fontSize);

            bool rich = settings.rich;
            Preset preset = settings.preset;

            List<Preset> presets = null;

            // Rich parsing rewrites text without its tags and returns one preset per remaining
            // character, read through glCharCounter.
            if (rich)
                presets = BuildPresetList(ref text, preset);

            // Splits on any of the three line-break forms; empty lines are kept, so blank lines
            // still move lineY down.
            List<string> lines = new List<string>(text.Split(new[] { "\r\n", "\n", "\r" }, StringSplitOptions.None));

            List<float> lineLenghs = new List<float>(lines.Count);

            // This counts characters, not vertices. Arrays are sized for every character and
            // trimmed later if wrapping drops spaces.
            int vertexCount = 0;

            for (int i = 0, count = lines.Count; i < count; i++)
            {
                vertexCount += lines[i].Length;
            }


            Vector3[] vertices;
            Color32[] colors;
            Vector2[] uvs;
            int[] triangles;
            vertices = new Vector3[vertexCount*4];
            colors = new Color32[vertices.Length];
            uvs = new Vector2[vertices.Length];
            triangles = new int[vertexCount*6];

            int vertIter = 0;
            int triIter = 0;

            var lineSize = settings.lineWorldSize;
            var lineSpacing = lineSize*settings.lineSpacing;
            // lineY starts one spacing below the origin and moves down by lineSpacing after each
            // line.
            float lineY = -lineSpacing;

            // Smallest x of any vertex across all lines; its magnitude is later added to the
            // bounds width.
            float lineXMin = float.MaxValue;

            // Glyphs are raised by baseLine minus descender times fontSize, in pixels. Each line
            // starts after the border width scaled to world units, plus one pixel.
            float lineYOffset = metrics.baseLine - metrics.descender*fontSize;
            float lineXOffset = metrics.borderWidth*fontSize*cameraHeightMetrics + cameraHeightMetrics;

            bool applyMaxLineSize = settings.lineMaxLength > 0;

            char spaceChar = ' ';

            int presetIterator = 0;

            int glCharCounter = 0;

            for (int lineIt = 0; lineIt < lines.Count; lineIt++)
            {
                var line = lines[lineIt];
                float lineX = lineXOffset;
                float backLineX = lineX;
                bool newline = false;

                // Wrap bookkeeping: the index and start x of the last space seen, and the index of
                // the character being placed. A space at index 0 looks the same as no space.
                var bacSpaceCharIndex = 0;
                var bacSpaceCharCounter = 0;
                var bacSpaceLineLenghtX = 0f;

                for (int charIt = 0, charMax = line.Length; charIt < charMax; charIt++)
                {
                    char lineChar = line[charIt];

                    if (rich)
                        preset = presets[glCharCounter];


                    bacSpaceCharCounter = charIt;

                    if (lineChar == spaceChar)
                    {
                        bacSpaceCharIndex = charIt;
                        bacSpaceLineLenghtX = lineX;
                    }

                    CharacterInfo charInfo = GetCharacterInfo(lineChar, fontSize);

                    var texCoordDim = charInfo.uv;
                    var charBottomTopCorners = charInfo.vert;

                    // Rightmost x of this glyph's quad, compared against lineMaxLength.
                    var frontLineX = float.MinValue;

                    for (int i = 0; i < 4; i++)
                    {
                        var texCoord = uv[i];

                        if (charInfo.flipped)
                            texCoord = uvFlipped[i];

                        var index = vertIter + i;

                        // Maps the unit corner into the glyph's rectangle in the atlas.
                        texCoord.x = texCoord.x*texCoordDim.width + texCoordDim.x;
                        texCoord.y = texCoord.y*texCoordDim.height + texCoordDim.y;
                        uvs[index] = texCoord;

                        var vertex = vertecies[i];
                        vertex.x = vertex.x*charBottomTopCorners.width;
                        vertex.y = vertex.y*charBottomTopCorners.height;

                        // The slant is added before scaling, so it grows with preset.scale.
                        if (preset.italic)
                        {
                            vertex.x += italicOffsets[i].x*charBottomTopCorners.height;
                        }

                        // The glyph-local position (corner plus bearing) is scaled by
                        // preset.scale, converted from pixels to world units, then placed at pen
                        // position lineX and line position lineY.
                        vertex.x = (vertex.x*preset.scale + charBottomTopCorners.x*preset.scale)*cameraHeightMetrics +
                                   lineX;
                        vertex.y = (vertex.y*preset.scale + charBottomTopCorners.y*preset.scale + lineYOffset)*
                                   cameraHeightMetrics + lineY;

                        vertices[index] = vertex;
                        // Corner colors follow vertex index, so Preset.Color[i] lands on
                        // vertecies[i].
                        colors[index] = preset.Color[i];

                        lineXMin = Mathf.Min(vertex.x, lineXMin);
                        frontLineX = Mathf.Max(vertex.x, frontLineX);
                    }


                    // Two triangles per quad: (2,1,0) and (3,2,0).
                    triangles[triIter] = vertIter + 2;
                    triangles[triIter + 1] = vertIter + 1;
                    triangles[triIter + 2] = vertIter;

                    triangles[triIter + 3] = vertIter + 3;
                    triangles[triIter + 4] = vertIter + 2;
                    triangles[triIter + 5] = vertIter;

                    //Splitting line
                    if (applyMaxLineSize && charIt > 0)
                    {
                        // Checked from the second character on, so each line keeps at least one
                        // character and every split makes progress. When a space was seen, the
                        // counters step back one character here; after the loop they are rolled
                        // back to the space.
                        newline = frontLineX > settings.lineMaxLength;

                        if (newline && bacSpaceCharIndex != 0)
                        {
                            charIt--;

                            vertIter -= 4;
                            triIter -= 6;

                            lineX = backLineX;
                        }

                        if (newline || lineX > settings.lineMaxLength)
                        {
                            newline = true;
                            break;
                        }
                    }

                    // backLineX keeps this character's start x, so a wrap on the next character
                    // can step back to it.
                    backLineX = lineX;
                    lineX += charInfo.width*cameraHeightMetrics*preset.scale;


                    vertIter += 4;
                    triIter += 6;

                    glCharCounter++;
                }

                lineY -= lineSpacing;

                // Splits the line. With a space, the current line ends before it and the next
                // starts after it, so the space is dropped; without one, the break falls at the
                // overflowing character. Counters roll back so the moved characters are laid out
                // again on the inserted line. Example: 'ab cd' overflowing at 'd' (index 4), space
                // at 2, keeps 'ab', inserts 'cd', and indexDiff 4-3 = 1 returns vertIter to just
                // after 'b'.
                if (newline)
                {
                    int shiftFromLastSpace = 1;

                    if (bacSpaceCharIndex == 0)
                    {
                        bacSpaceCharIndex = bacSpaceCharCounter;
                        bacSpaceLineLenghtX = lineX;
                        shiftFromLastSpace = 0;
                    }

                    lines[lineIt] = line.Remove(bacSpaceCharIndex);

                    bacSpaceCharIndex += shiftFromLastSpace;

                    int indexDiff = bacSpaceCharCounter - bacSpaceCharIndex;

                    glCharCounter -= indexDiff;
                    vertIter -= indexDiff*4;
                    triIter -= indexDiff*6;

                    lineX = bacSpaceLineLenghtX;

                    lines.Insert(lineIt + 1, line.Substring(bacSpaceCharIndex));
                }

                // The pen x after the last placed character is recorded as the line's length.
                lineLenghs.Add(lineX);
            }

            var anchor = settings.anchor;
            // Lines grow downward from the origin, so y is flipped. An input anchor of (0,0) puts
            // the pivot at the text's bottom-left, and (1,1) puts it at the top-right.
            anchor.y = 1 - anchor.y;

            Bounds meshBounds = new Bounds();

            float maxLine = float.MinValue;

            int apliedLineInterator = 0;

            int apliedWorldCharCount = 0;

            StringBuilder stringBuilder = new StringBuilder();

            // Finds the longest line, which alignment leaves in place. It also rebuilds text as
            // the joined laid-out lines, so its characters match the quad order.
            for (int i = 0, count = lineLenghs.Count; i < count; i++)
            {
                if (maxLine < lineLenghs[i])
                {
                    maxLine = lineLenghs[i];
                    apliedLineInterator = i;
                }

                apliedWorldCharCount += lines[i].Length;
                stringBuilder.Append(lines[i]);
            }

            text = stringBuilder.ToString();

            // Wrapping drops spaces at break points, so fewer characters may be placed than were
            // allocated; the arrays are trimmed to the placed count.
            var vertCount = apliedWorldCharCount*4;

            if (vertCount < vertices.Length)
            {
                Array.Resize(ref vertices, vertCount);
                Array.Resize(ref colors, vertCount);
                Array.Resize(ref uvs, vertCount);

                Array.Resize(ref triangles, apliedWorldCharCount*6);
            }

            // Adds the magnitude of the smallest vertex x to the longest line's length to get the
            // bounds width.
            var boundsWidth = Mathf.Abs(lineXMin);
            maxLine += boundsWidth;

            // Height is one line plus one spacing per extra line. For example, 3 lines of size 1
            // with spacing 1.2 give 1 + 2*1.2 = 3.4.
            var rectSize = new Vector3(maxLine, lineSize);

            if (lines.Count > 1)
                rectSize.y += (lines.Count - 1)*lineSpacing;

            meshBounds.size = rectSize;
            // The center is set for the anchored rectangle; Encapsulate below then grows it to
            // cover every shifted vertex.
            meshBounds.center = new Vector3(rectSize.x*(0.5f - anchor.x), rectSize.y*(anchor.y - 0.5f));

            int vertIterator = 0;

            // Example: an anchor of (0.5, 0.5) moves vertices left by half the width and up by
            // half the height, centering the text on the pivot.
            Vector3 gameObjectPivotOffset = new Vector3(maxLine*anchor.x, rectSize.y*anchor.y);


            for (int conCatenatedLineAmount = 0, count = lines.Count; conCatenatedLineAmount < count; conCatenatedLineAmount++)
            {
                var appliedAlignment = 0f;

                if (conCatenatedLineAmount != apliedLineInterator)
                {
                    // This equals (maxLine - lineLength) * align. With maxLine 10, a line of 6 and
                    // align 0.5, the line shifts right by 2.
                    appliedAlignment = maxLine*(1f - (lineLenghs[conCatenatedLineAmount]/maxLine))*settings.align;
                }

                // Vertices were written line after line, so each line owns the next length*4
                // entries.
                var vertexAmount = vertIterator + lines[conCatenatedLineAmount].Length*4;

                for (; vertIterator < vertexAmount; vertIterator++)
                {
                    var vertex = vertices[vertIterator];

                    vertex.x += appliedAlignment;

                    vertex.x -= gameObjectPivotOffset.x;
                    vertex.y += gameObjectPivotOffset.y;


                    vertices[vertIterator] = vertex;
                    meshBounds.Encapsulate(vertex);
                }
            }

            // Clearing first means the new vertex array is never checked against the old triangle
            // indices.
            textMesh.Clear();

            textMesh.vertices = vertices;
            textMesh.colors32 = colors;
            textMesh.uv = uvs;
            textMesh.triangles = triangles;

            // Assigned after the triangles so these bounds replace the ones Unity computes when
            // triangles are set.
            textMesh.bounds = meshBounds;

            builded = true;
            prevSettings = settings;
        }

        /// <summary>
        /// Removes recognized tags from text and returns the preset active at each kept character,
        /// in order. Any tag except a close pushes the current preset onto a stack and activates an
        /// edited clone; a close tag pops one level, so tags nest. An unrecognized or invalid tag
        /// stays in the text, starting with its '&lt;'.
        /// </summary>
        private List<Preset> BuildPresetList(ref string text, Preset presetActive)
        {
            Stack<Preset> presetStack = new Stack<Preset>();

            List<Preset> presetList = new List<Preset>(text.Length);
            StringBuilder stringBuilder = new StringBuilder(text.Length);

            for (int charIter = 0, charMax = text.Length; charIter < charMax; charIter++)
            {
                char c = text[charIter];

                if (c == CHAR_BRACET_OPEN)
                {
                    var presetCommand = PresetCommand.NONE;

                    // Scanning starts at the character after '<'; a '<' at the very end of text
                    // stays literal.
                    var skipedCharIt = charIter;
                    skipedCharIt++;

                    if (skipedCharIt < charMax)
                    {
                        var skipedChar = text[skipedCharIt];

                        switch (skipedChar)
                        {
                            case CHAR_COLOR:
                                presetCommand = PresetCommand.Color;
                                break;
                            case CHAR_SCALE:
                                presetCommand = PresetCommand.Scale;
                                break;
                            case CHAR_FONT:
                                presetCommand = PresetCommand.Font;
                                break;
                            case CHAR_TAG_CLOSE:
                                presetCommand = PresetCommand.TagClose;
                                break;
                            case CHAR_PRESET:
                                presetCommand = PresetCommand.Preset;
                                break;
                        }

                        if (presetCommand != PresetCommand.NONE)
                        {
                            // Collects the value up to '>' and skips every '=', so '<s=2>' gives
                            // '2'. With no closing '>', the value runs to the end of text.
                            skipedCharIt++;

                            var value = new StringBuilder();

                            for (; skipedCharIt < charMax; skipedCharIt++)
                            {
                                skipedChar = text[skipedCharIt];

                                if (skipedChar == CHAR_BRACET_CLOSE)
                                {
                                    break;
                                }

                                switch (skipedChar)
                                {
                                    case CHAR_VALUE_SEPORATOR:
                                        continue;
                                }

                                value.Append(skipedChar);
                            }

                            bool isNotValidPreset = false;

                            // Each command edits a clone, so characters already recorded keep
                            // their preset.
                            var presetNew = presetActive.Clone();
                            var valueString = value.ToString();

                            switch (presetCommand)
                            {
                                case PresetCommand.Color:
                                    // Up to 8 hex digits, read as RRGGBBAA from the high byte
                                    // down, so 'ff0000ff' is opaque red. A shorter value fills
                                    // from the low byte: 'ff' gives r=g=b=0 and a=255. Non-hex
                                    // characters make Convert.ToUInt32 throw.
                                    isNotValidPreset = valueString.Length == 0 || valueString.Length > 8;

                                    if (!isNotValidPreset)
                                    {
                                        var valueConverted = Convert.ToUInt32(valueString, 16);

                                        Color32 colorTemp;
                                        colorTemp.r = (byte) ((0xff000000 & valueConverted) >> 24);
                                        colorTemp.g = (byte) ((0x00ff0000 & valueConverted) >> 16);
                                        colorTemp.b = (byte) ((0x0000ff00 & valueConverted) >> 8);
                                        colorTemp.a = (byte) (0x000000ff & valueConverted);

                                        presetNew.SetColor(colorTemp);
                                    }
                                    break;
                                case PresetCommand.Scale:
                                    {
                                        float valueConverted;
                                        // Parsed with the current culture. A value that doesn't
                                        // parse marks the tag invalid, so the 0 written into the
                                        // discarded clone is never used.
                                        isNotValidPreset = !float.TryParse(valueString, out valueConverted);

                                        presetNew.scale = valueConverted;
                                        break;
                                    }

                                case PresetCommand.Font:
                                    isNotValidPreset = value.Length == 0;

                                    if (!isNotValidPreset)
                                    {
                                        // Letters other than 'i' and 'r' still make a valid tag,
                                        // which pushes an unchanged copy.
                                        switch (value[0])
                                        {
                                            case CHAR_FONT_ITALIC:
                                                presetNew.italic = true;
                                                break;
                                            case CHAR_FONT_REGULAR:
                                                presetNew.italic = false;
                                                break;
                                        }
                                    }
                                    break;
                                case PresetCommand.Preset:
                                    {
                                        Preset valueConverted = null;
                                        int key;
                                        // A key that is not a number, or is not registered, leaves
                                        // the tag in the text.
                                        isNotValidPreset = !int.TryParse(valueString, out key);

                                        if (isNotValidPreset)
                                            break;

                                        isNotValidPreset = !presetDic.TryGetValue(key, out valueConverted);

                                        if (!isNotValidPreset)
                                            presetNew = valueConverted;

                                        break;
                                    }
                                case PresetCommand.TagClose:
                                    // Anything after '/' is ignored. A close tag with nothing to
                                    // pop is left in the text.
                                    isNotValidPreset = presetStack.Count < 1;

                                    if (!isNotValidPreset)
                                    {
                                        presetActive = presetStack.Pop();
                                    }
                                    break;
                                default:
                                    isNotValidPreset = true;
                                    break;
                            }

                            if (!isNotValidPreset)
                            {
                                // Jumps to the '>' (or the end of text); the loop increment then
                                // moves past it, so no tag character is recorded.
                                charIter = skipedCharIt;

                                if (presetCommand != PresetCommand.TagClose)
                                {
                                    presetStack.Push(presetActive);
                                    presetActive = presetNew;
                                }

                                continue;
                            }
                        }
                    }
                }

                // Every kept character, including line breaks, records the active preset object
                // itself, so many entries share one instance.
                presetList.Add(presetActive);
                stringBuilder.Append(c);
            }

            text = stringBuilder.ToString();

            return presetList;
        }

        /// <summary>
        /// Font extents for a font size of 1. borderWidth is how far glyphs reach left of their
        /// origin, ascender and descender are the extreme glyph edges with baseLine added, and
        /// fontFullHeight is their span.
        /// </summary>
        [Serializable]
        protected class Metrics
        {
            public float borderWidth;

            public float baseLine;
            public float ascender;
            public float descender;

            public float fontFullHeight;
        }
    }
}
