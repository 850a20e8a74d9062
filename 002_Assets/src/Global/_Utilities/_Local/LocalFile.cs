/*
 * Holds localization data that LitJson maps from a JSON resource: a list of languages, separator
 * characters and text entries. Each entry's per-language strings sit at the position of that
 * language in lang. GetFrom loads one file, InsertFileData merges another file's entries, and
 * GetLocalization flattens one language into an id-to-string map. Single lookups that find nothing
 * return INVALID.
 */
namespace BriteVel
{
	using LitJson;
	using System.Collections.Generic;
	using System;
	using BriteVel.Asset;
	using UnityEngine;


	public class LocalFile
	{
		public LanguageData[] lang;


		public char separDigit;


		public char separName;


		public Text[] data;


		private const string RESOURCE_FILE_NAME = "localization";


		private const string RESOURCE_FILE_PATH = RESOURCE_FILE_NAME + ".json";


		private const string path = "Assets/Amazon/JSON/" + RESOURCE_FILE_PATH;


		public static string INVALID
		{
			get
			{
				return "*******";
			}
		}


		/// <summary>
		/// The position of the language in lang is the column read from every entry. A repeated id
		/// makes Dictionary.Add throw.
		/// </summary>
		public Dictionary<string, string> GetLocalization(Language language)
		{
			int langIndex = GetLanguageIndex(language);
			// A missing language is only logged here.
			if (langIndex < 0)
			{
				Debug.LogError("Localization file ERROR: language " + language.ToString() + " doesn't exist");
			}
			Dictionary<string, string> result = new Dictionary<string, string>(data.Length);
			int len = lang.Length;
			for (int i = 0, length = data.Length; i < length; i++)
			{
				Text text = data[i];
				// Entries with fewer columns than there are languages are grown with Array.Resize
				// so the index stays in range; the new slots are null.
				if (text.text.Length < len)
				{
					text.SetLanguageSize(len);
				}
				result.Add(text.id, text.text[langIndex]);
			}
			return result;
		}


		/// <summary>
		/// Matches the enum's name, so lang needs an entry whose enumName is exactly "zh", "jp" or
		/// "en"; returns -1 when none matches.
		/// </summary>
		public int GetLanguageIndex(Language language)
		{
			string langName = language.ToString();
			int index = Array.FindIndex(lang, (obj) => { return obj.enumName == langName; });
			return index;
		}


		public string GetText(Language lang, string id)
		{
			if (id == null)
			{
				return INVALID;
			}
			Text t = FindText(id);
			if (t == null)
			{
				return INVALID;
			}
			return t.GetText(GetLanguageIndex(lang));
		}


		public string GetDescription(string id)
		{
			Text t = FindText(id);
			if (t == null)
			{
				return INVALID;
			}
			return t.desc;
		}


		/// <summary>
		/// A linear search that returns the first entry with the id, or null when there is none.
		/// </summary>
		private Text FindText(string id)
		{
			Text t = Array.Find(data, (obj) => { return obj.id == id; });
			return t;
		}


		public string[] GetAllID()
		{
			string[] array = new string[data.Length];
			for (int i = 0, length = data.Length; i < length; i++)
			{
				array[i] = data[i].id;
			}
			return array;
		}


		/// <summary>
		/// The other file's entries go after this file's own, so on a repeated id FindText returns
		/// this file's entry.
		/// </summary>
		public void InsertFileData(LocalFile localFile)
		{
			List<Text> texts = new List<Text>(data);
			texts.AddRange(localFile.data);
			data = texts.ToArray();
		}
		

		public static LocalFile GetFrom(string folderPath)
		{
			string jsonText = LoaderManager.LoadText(folderPath + RESOURCE_FILE_PATH);
			LocalFile localFile = JsonMapper.ToObject<LocalFile>(jsonText);
			return localFile;
		}


		public enum Language
		{
			zh,
			jp,
			en
		}


		public struct LanguageData
		{
			public string enumName;
			public string display;
		}


		public class Text
		{
			public string id;
			public string desc;
			public string[] text;


			public Text ()
			{}


			public Text(string id, int languageSize)
			{
				this.id = id;
				text = new string[languageSize];
			}


			public void SetText(int langIndex, string id)
			{
				text[langIndex] = id;
			}


			public void SetDescription(string description)
			{
				desc = description;
			}


			public string GetText(int languageIndex)
			{
				return text[languageIndex];
			}


			public void SetLanguageSize(int languageLenght)
			{
				Array.Resize(ref text, languageLenght);
			}
		}
	}
}
