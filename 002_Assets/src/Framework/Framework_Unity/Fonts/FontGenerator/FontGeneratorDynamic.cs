/*
 * Provides glyphs for FontGenerator from a Unity Font. It requests characters into the font's
 * atlas and reads their CharacterInfo. When the font rebuilds its texture, it rewrites only the
 * mesh UVs for the stored text. Build loads a prefab from Resources at the path given by a new T
 * and lays the text out on the object returned by Clone. EditorRebuildMetrics measures the font at
 * a fixed size to fill the base Metrics.
 */
using System;
using System.Text;
using UnityEngine;

namespace BriteVel
{
	public class FontGeneratorDynamic : FontGenerator, IPrefabStatic
	{
		[SerializeField] private Font font;

		void IPrefabStatic.PrefabStaticEvent(PrefabStaticEventType prefabStaticEvent)
		{
		}

		public static FontGeneratorDynamic Build<T>(Settings settings) where T : IPrefabStaticPath, new()
		{
			var builder = new T();

			var path = builder.GetPath();

			IPrefabStatic prefab = Resources.Load<FontGeneratorDynamic>(path);

			// The Init event is sent to the loaded prefab before Clone; this type's handler is
			// empty.
			prefab.PrefabStaticEvent(PrefabStaticEventType.Init);

			FontGeneratorDynamic textFont = (FontGeneratorDynamic) ((FontGenerator) prefab).Clone();

			textFont.UpdateMesh(settings);

			return textFont;
		}

		public override void EditorRebuildMetrics()
		{
			// Requests character codes 1 to 255 at size 100, skipping the first newline character
			// and '\r'. Metrics are then pixel extents divided by that size.
			var glyphMaxInTexture = 256;
			var glyphSize = 100;

			var chars = new StringBuilder(glyphMaxInTexture);

			char newLineChar = Environment.NewLine.ToCharArray()[0];

			for (int i = 1; i < glyphMaxInTexture; i++)
			{
				char c = (char) i;

				if (c == '\0')
					continue;

				if (c == newLineChar)
					continue;

				if (c == '\r')
					continue;

				chars.Append((char) i);
			}

			string makeChars = chars.ToString();

			font.characterInfo = null;
			font.RequestCharactersInTexture(makeChars, glyphSize);

			font.material.mainTexture.filterMode = FilterMode.Point;

			var characterInfos = font.characterInfo;

			float yMax = float.MinValue;
			float yMin = float.MaxValue;

			float xMin = float.MaxValue;

			for (int i = 0, count = characterInfos.Length; i < count; i++)
			{
				var characterInfo = characterInfos[i];

				var vec = characterInfo.vert;

				// yMax keeps the largest vert.yMin and yMin the smallest vert.yMax over all
				// glyphs. Example: 80 and -25 give ascender 0.81, descender -0.24 and
				// fontFullHeight 1.05.
				yMax = Mathf.Max(vec.yMin, yMax);
				yMin = Mathf.Min(vec.yMax, yMin);

				xMin = Mathf.Min(vec.xMin, xMin);
			}

			metrics = new Metrics();

			// Only a negative leftmost bearing becomes border width; otherwise the border is 0.
			if (xMin < 0f)
			{
				xMin = Mathf.Abs(xMin);
			}
			else
			{
				xMin = 0;
			}

			metrics.borderWidth = xMin/glyphSize;
			metrics.baseLine = 1f;

			metrics.ascender = (yMax + metrics.baseLine)/glyphSize;
			metrics.descender = (yMin + metrics.baseLine)/glyphSize;

			metrics.fontFullHeight = metrics.ascender + Mathf.Abs(metrics.descender);
		}

		protected override void Awake()
		{
			base.Awake();

			// Subscribed here and removed in OnDestroy, so the callback is tied to this object's
			// lifetime.
			font.textureRebuildCallback += TextureRebuildCallBack;
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();

			font.textureRebuildCallback -= TextureRebuildCallBack;
		}

		protected override void RequestCharactersInTexture(string text, int size)
		{
			font.RequestCharactersInTexture(text, size);
		}

		protected override CharacterInfo GetCharacterInfo(char c, int size)
		{
			CharacterInfo characterInfo;
			font.GetCharacterInfo(c, out characterInfo, size);
			return characterInfo;
		}

		/// <summary>
		/// An atlas rebuild moves glyphs, so UVs are recomputed for text, four per character, in
		/// the order UpdateMesh wrote them; vertices and colors stay. builded is cleared meanwhile,
		/// so a callback before the first build, or during this rewrite, returns at once.
		/// </summary>
		private void TextureRebuildCallBack()
		{
			if (!builded)
				return;

			builded = false;
			font.RequestCharactersInTexture(text, fontSize);

			var uvs = textMesh.uv;

			int charIterator = 0;
			int vertexIteraor = 0;

			for (int charCount = text.Length; charIterator < charCount; charIterator++)
			{
				CharacterInfo glyph;
				font.GetCharacterInfo(text[charIterator], out glyph, fontSize);
				var texCoordDim = glyph.uv;

				for (int i = 0; i < 4; i++)
				{
					var texCoord = uv[i];

					if (glyph.flipped)
						texCoord = uvFlipped[i];

					texCoord.x = texCoord.x*texCoordDim.width + texCoordDim.x;
					texCoord.y = texCoord.y*texCoordDim.height + texCoordDim.y;

					uvs[vertexIteraor + i] = texCoord;
				}

				vertexIteraor += 4;
			}

			textMesh.uv = uvs;

			builded = true;
		}
	}
}
