/*
 * Looks up localized strings in per-language key/value assets loaded from Resources and cached per
 * language, null results included. Setting language activates its asset, notifies subscribers and
 * saves the choice; GetText activates the saved language lazily, then falls back to the English
 * asset and finally to the key.
 */
namespace language
{
	using System.Collections.Generic;
	using UnityEngine;

	[CreateAssetMenu]
	public class LanguageAssets : ScriptableObject
	{
		public List<string> listKey = new List<string>();
		public List<string> listValue = new List<string>();
		public string GetText(string key)
		{
			// Keys and values are parallel lists matched by index; the first matching key wins and
			// an absent key gives null.
			return this.listKey.Contains(key) ? this.listValue[this.listKey.IndexOf(key)] : null;
		}
	}
	public class LanguageManager
	{
		private static Language defaultLanguage = Language.English;
		public static System.Action onChangeLanguage = null;
		private static Dictionary<Language, LanguageAssets> allLanguageAssets = new Dictionary<Language, LanguageAssets>();
		private static LanguageAssets languageAssets = null;
		public static Language language
		{
			get
			{
				// Returns the saved choice, defaulting to 1 when nothing is saved.
				return (Language)SavePrefs.GetInt("Language", 1);
			}
			set
			{
				if(!LanguageManager.allLanguageAssets.ContainsKey(value))
				{
					// The path is built from the enum name, e.g. "Language Assets/Language Assets
					// English"; a missing asset is cached as null.
					LanguageManager.allLanguageAssets.Add(value, Resources.Load<LanguageAssets>("Language Assets/Language Assets " + value.ToString()));
				}
				LanguageManager.languageAssets = LanguageManager.allLanguageAssets[value];
				if(LanguageManager.onChangeLanguage != null)
				{
					LanguageManager.onChangeLanguage();
				}
				SavePrefs.SetInt("Language", (int)value);
			}
		}
		static LanguageAssets languageAssetsDefault
		{
			get
			{
				if(!LanguageManager.allLanguageAssets.ContainsKey(LanguageManager.defaultLanguage))
				{
					LanguageManager.allLanguageAssets.Add(LanguageManager.defaultLanguage, Resources.Load<LanguageAssets>("Language Assets/Language Assets " + LanguageManager.defaultLanguage.ToString()));
				}

				return LanguageManager.allLanguageAssets[LanguageManager.defaultLanguage];
			}
		}

		public static string GetText(string key)
		{
			if(LanguageManager.languageAssets == null && !LanguageManager.allLanguageAssets.ContainsKey(LanguageManager.language))
			{
				// On first use this loads the saved language without changing it, which also fires
				// onChangeLanguage. A language already tried and found missing is not loaded again.
				LanguageManager.language = LanguageManager.language;
			}
			
			string resultText = null;
			if(LanguageManager.languageAssets != null)
			{
				resultText = LanguageManager.languageAssets.GetText(key);
			}
			
			// An empty or missing string in the current language falls back to the
			// default-language asset.
			if(string.IsNullOrEmpty(resultText) && LanguageManager.languageAssetsDefault != null)
			{
				resultText = LanguageManager.languageAssetsDefault.GetText(key);
			}
			
			if(string.IsNullOrEmpty(resultText))
			{
				// Last resort: a key absent from both assets comes back unchanged.
				resultText = key;
			}
			
			return resultText;
		}
	}
}
