/*
 * Static store for the active localization: AddLocalFile merges loaded files, SetLanguage picks
 * the language, and SendEvent rebuilds the id-to-text map and notifies each subscriber. UI
 * components subscribe in Awake and read text or fonts when OnLocalChanged fires.
 */
using UnityEngine;


namespace BriteVel
{
	using System.Linq;
	using System.Collections.Generic;


	public static class LocalManager
	{
		/// <summary>
		/// Null until the first SendEvent, so GetText needs AddLocalFile to have run first.
		/// </summary>
		static Dictionary<string, string> languageDic;


		static LocalFile localFile;


		static HashSet<Subscriber> publisher = new HashSet<Subscriber>();


		public interface Subscriber
		{
			void OnLocalChanged();
		}


		public static LocalFile.Language CurrentLanguage
		{
			get;
			private set;
		}


		public static char SeparatorDigit
		{
			get
			{
				return localFile.separDigit;
			}
		}

		public static char SeparatorName
		{
			get
			{
				return localFile.separName;
			}
		}


		/// <summary>
		/// Drops the merged data so the next AddLocalFile starts fresh; languageDic and the
		/// subscribers are kept.
		/// </summary>
		public static void Clear()
		{
			localFile = null;
		}


		public static void AddLocalFile(LocalFile file)
		{
			// 现有的信息结合在一起
			if (localFile != null)
			{
				// The new file's entries come first, so a newer file's ids win in FindText-based
				// lookups.
				file.InsertFileData(localFile);
			}
			localFile = file;
			SendEvent();
		}


		/// <summary>
		/// 设置语言
		/// </summary>
		/// <param name="language"></param>
		public static void SetLanguage(LocalFile.Language language)
		{
			CurrentLanguage = language;
			// With no file loaded, the language is only stored and is applied by the next
			// AddLocalFile.
			if (localFile != null)
			{
				SendEvent();
			}
		}


		public static string GetText(string id)
		{
			if (id == null)
			{
				return LocalFile.INVALID;
			}
			string text;
			if (languageDic.TryGetValue(id, out text))
			{
				return text;
			}
			return LocalFile.INVALID;
		}


		// The text with its number mark replaced by the number.
		public static string GetTextReplaceNumber(string id, object number)
		{
			// Every occurrence of the separator is replaced: if it were '#', "Lv #" with 3 gives
			// "Lv 3".
			return GetText(id).Replace(SeparatorDigit.ToString(), number.ToString());
		}


		public static Font GetFont()
		{
			return LocalFont.GetFont(CurrentLanguage);
		}


		public static string[] GetAllIDs()
		{
			return localFile.GetAllID();
		}


		public static string GetDescription(string id)
		{
			return localFile.GetDescription(id);
		}


		public static void Subscribe(Subscriber subscriber)
		{
			if (!publisher.Contains(subscriber))
			{
				publisher.Add(subscriber);
				// A subscriber added after data exists is updated at once instead of waiting for
				// the next change.
				if (localFile != null)
				{
					subscriber.OnLocalChanged();
				}
			}
		}


		public static void UnSubscribe(Subscriber subscriber)
		{
			publisher.Remove(subscriber);
		}


		public static void SendEvent()
		{
			languageDic = localFile.GetLocalization(CurrentLanguage);
			// The callbacks run over a copy, so a subscriber may subscribe or unsubscribe during
			// notification without breaking the loop.
			Subscriber[] sur = new Subscriber[publisher.Count];
			publisher.CopyTo(sur);
			for (int i = 0, length = sur.Length; i < length; i++)
			{
				sur[i].OnLocalChanged();
			}
		}


		public static string GetText(LocalFile.Language language, string id)
		{
			return localFile.GetText(language, id);
		}
	}
}
