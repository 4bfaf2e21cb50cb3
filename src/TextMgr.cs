/*
 * Builds, on first use, one key-to-text dictionary per language from the Resources assets
 * "Std/Text/Trad_<code>", parsed by TranslationParser, and looks up strings in the language
 * PrefMgr reports as current. The constructor loads every language and then cross-checks the key
 * sets, logging gaps only when PrefMgr.m_DebugText is set. Get resolves a key and passes the text
 * through string.Format. An unknown key falls back to the key itself and is logged once. Each
 * language's file suffix and Latin-script flag sit in parallel dictionaries that the same load
 * call fills.
 */
using UnityEngine;
using System.Collections.Generic;

public class TextMgr
{
	private static TextMgr _Inst;

	public enum Language
	{
		English,
		French,
		Norwegian,
		Swedish,
		Spanish,
		Korean,
		Italian,
		Danish,
		German,
		Russian,
		ChineseTraditional,
		Finnish,
		Dutch,
		Basque,
		Estonian,
		Czech,
		Lithuanian,
		Hungarian,
		Japanese,
		Galego,
		Romanian,
		BrazilianPortuguese,
		Max
	}

	/// <summary>
	/// The current language is matched against this list, not against the Latin flag. Russian, for
	/// example, is marked non-Latin but does not force split lines.
	/// </summary>
	public static Language[] LanguagesWithForceSplitLines =
	{
		Language.Japanese,
		Language.Korean,
		Language.ChineseTraditional
	};

	/// <summary>
	/// Static, so it outlives any instance. It holds keys already reported missing so that each is
	/// logged only once, and it is never cleared.
	/// </summary>
	private static List<string> m_LUnknownKey = new List<string>();

	private Dictionary<Language, Dictionary<string, string>> m_Dictionaries = new Dictionary<Language, Dictionary<string, string>>();
	private Dictionary<Language, string> m_DictExtension = new Dictionary<Language, string>();
	private Dictionary<Language, bool> m_DictIsLatin = new Dictionary<Language, bool>();
	/// <summary>
	/// Each language must be loaded exactly once because LoadDictionary uses Add, which throws on a
	/// repeated key. CheckDictionaries must run after the last load.
	/// </summary>
	private TextMgr()
	{
		LoadDictionary(Language.English, "en-US");
		LoadDictionary(Language.French, "fr-FR");
		LoadDictionary(Language.Norwegian, "no-NO");
		LoadDictionary(Language.Swedish, "sv-SE");
		LoadDictionary(Language.Spanish, "es-ES");
		LoadDictionary(Language.Korean, "ko-KR", false);
		LoadDictionary(Language.Italian, "it-IT");
		LoadDictionary(Language.Danish, "da-DK");
		LoadDictionary(Language.German, "de-DE");
		LoadDictionary(Language.Russian, "ru-RU", false);
		LoadDictionary(Language.ChineseTraditional, "zh-TW", false);
		LoadDictionary(Language.Finnish, "fi-FI");
		LoadDictionary(Language.Dutch, "nl-NL");
		LoadDictionary(Language.Basque, "eu-ES");
		LoadDictionary(Language.Estonian, "et-EE");
		LoadDictionary(Language.Czech, "cs-CZ", false);
		LoadDictionary(Language.Lithuanian, "lt-LT", false);
		LoadDictionary(Language.Hungarian, "hu-HU");
		LoadDictionary(Language.Japanese, "ja-JP", false);
		LoadDictionary(Language.Galego, "gl-ES");
		LoadDictionary(Language.Romanian, "ro-RO",false);
		LoadDictionary(Language.BrazilianPortuguese, "pt-BR");

		CheckDictionaries();
	}

	/// <summary>
	/// The first access pays for loading and parsing every language file; later accesses return the
	/// same instance.
	/// </summary>
	public static TextMgr m_Inst
	{
		get	
		{
			if (_Inst == null)	
				_Inst = new TextMgr();
			
			return _Inst;
		}
	}

	private void CheckDictionaries()
	{
		Dictionary<string, string>[] dicos = new List<Dictionary<string, string>>(m_Dictionaries.Values).ToArray();
		// Every dictionary is compared both ways with the first one in the Values enumeration, so
		// a key missing on either side is reported. With 22 languages that makes 21 pairs and 42
		// comparisons. Two non-first dictionaries are never compared directly.
		for(int i=1; i<dicos.Length; i++)
		{
			CompareDictionaries(dicos[0], dicos[i]);
			CompareDictionaries(dicos[i], dicos[0]);
		}

	}

	/// <summary>
	/// Logs each key of _Dico1 that _Dico2 lacks, naming _Dico2 by its own "LanguageName" entry
	/// when it has one. It only reports and changes nothing.
	/// </summary>
	private void CompareDictionaries(Dictionary<string, string> _Dico1, Dictionary<string, string> _Dico2)
	{
		foreach(string key in _Dico1.Keys)
		{
			if (!_Dico2.ContainsKey(key))
			{
				string sDico2Name = "Unknown Dico";
				if (_Dico2.ContainsKey("LanguageName"))
				{
					sDico2Name = _Dico2["LanguageName"];
				}
				if(PrefMgr.m_DebugText)
					UnityEngine.Debug.LogError("Dictionary " + sDico2Name + " missing key " + key);
			}
		}
	}

	/// <summary>
	/// The indexer throws KeyNotFoundException for a language that was never loaded, such as
	/// Language.Max.
	/// </summary>
	public Dictionary<string, string> GetDictionary(Language _Language)
	{
		return m_Dictionaries[_Language];
	}
	
	public static string GetExtension(Language _Language)
	{
		return m_Inst.m_DictExtension[_Language];
	}

	static string GetParametrisedWord(string _Key)
	{
		Dictionary<string, string> dico = m_Inst.GetDictionary(PrefMgr.GetCurrentLanguage());
		
		// On a miss the raw key is returned, so the screen shows the key text instead of failing.
		if (!dico.ContainsKey(_Key))
		{
			
			if(!m_LUnknownKey.Contains(_Key))
			{
				Debug.Log("Localization : Key unknown : "+_Key);
				m_LUnknownKey.Add(_Key);
			}
			return _Key;
		}
		
		return dico[_Key];
	}

	public static string Get(string _Key, params object[] _Args)
	{
		string parameterizedString = GetParametrisedWord(_Key);
		// The translation is a composite format string. For example, "{0} coins" with argument 5
		// gives "5 coins". A placeholder index beyond the arguments supplied makes string.Format
		// throw FormatException.
		return string.Format(parameterizedString, _Args);
	}
	/// <summary>
	/// The suffix passed here serves both as part of the resource path and as the value
	/// GetExtension returns. _IsLatin defaults to true.
	/// </summary>
	private void LoadDictionary(Language _Language, string _extensionName, bool _IsLatin = true)
	{
		m_Dictionaries.Add(_Language, Parse("Std/Text/Trad_" + _extensionName));
		m_DictExtension.Add(_Language, _extensionName);
		m_DictIsLatin.Add(_Language, _IsLatin);
	}


	private Dictionary<string, string> Parse(string resourceName)
	{
		TextAsset textBoorg = (TextAsset) Resources.Load (resourceName);
		if (textBoorg == null || textBoorg.text == null) {
			Debug.LogError ("No text found for resource: " + resourceName);
		}
		return TranslationParser.parse (textBoorg.text);
	}

	public static bool IsLatinLanguage(Language _Language)
	{
		return m_Inst.m_DictIsLatin[_Language];
	}


	/// <summary>
	/// Reads the current language from PrefMgr on every call, so it follows language changes
	/// immediately.
	/// </summary>
	public static bool IsLanguageWithRequiresForceSplitLine()
	{
		Language curruentLanguage = PrefMgr.GetCurrentLanguage();
		return System.Array.IndexOf(LanguagesWithForceSplitLines, curruentLanguage) != -1;

	}
}
