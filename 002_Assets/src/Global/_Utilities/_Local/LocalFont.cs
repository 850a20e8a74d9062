/*
 * Keeps one Font per language, loaded from Resources by Init and returned by GetFont for
 * LocalManager's current language.
 */
namespace BriteVel
{
	using System.Collections.Generic;
	using UnityEngine;


	public static class LocalFont
	{
		public struct Link
		{
			public LocalFile.Language language;
			public string fontPath;

			public Link(LocalFile.Language language, string fontPath)
			{
				this.language = language;
				this.fontPath = fontPath;
			}
		}


		static Dictionary<LocalFile.Language, Font> fontDic = new Dictionary<LocalFile.Language, Font>();


		/// <summary>
		/// 只能使用resouces目录字体
		/// </summary>
		/// <param name="links"></param>
		public static void Init(Link[] links)
		{
			for (int i = 0; i < links.Length; i++)
			{
				Link link = links[i];
				// The first link for a language wins, and later Init calls never replace a font
				// that is already loaded.
				if (!fontDic.ContainsKey(link.language))
				{
					fontDic.Add(link.language, Resources.Load<Font>(link.fontPath));
				}
			}
		}


		public static Font GetFont(LocalFile.Language language)
		{
			Font font = null;
			// A language with no registered font gives null.
			fontDic.TryGetValue(language, out font);
			return font;
		}
	}
}
