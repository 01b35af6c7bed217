/*
 * Holds the game-wide language choice and its translation table. The static Instance owns the
 * state: setting GlobalLanguage reloads the key-to-text dictionary from an XML file, then raises
 * OnGlobalLanguageChange so subscribed text and image components refresh. When the chosen language
 * differs from the one recorded in PlayerPrefs, loaded asset bundles and Unity's download cache
 * are cleared first. The MonoBehaviour part sets the starting language on Awake and flushes
 * PlayerPrefs when the app pauses.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections.Generic;

public class TransLanguageManager : MonoBehaviour
{
	public const int languageCount = 5;
	public enum LanguageType{KOR,JPN,THA,CHN,ENG}
	private const string PlPref_LastGlobalLanguage = "LastGlobalLanguage";

	public LanguageType globalLanguage;

	void Awake()
	{
		switch(Application.systemLanguage)
		{
		case SystemLanguage.Korean:
			globalLanguage = LanguageType.KOR;
			break;

		case SystemLanguage.Japanese:
			globalLanguage = LanguageType.JPN;
			break;

		case SystemLanguage.Chinese:
		case SystemLanguage.ChineseTraditional:
			globalLanguage = LanguageType.THA;
			break;

		case SystemLanguage.ChineseSimplified:
			globalLanguage = LanguageType.CHN;
			break;

		case SystemLanguage.English:
			globalLanguage = LanguageType.JPN;
			break;

		default:
			globalLanguage = LanguageType.CHN;
			break;
		}
		globalLanguage = LanguageType.CHN;
		// Assigning through the property rather than the field triggers the table load and the
		// change event.
		Instance.GlobalLanguage = globalLanguage;
	}

	void OnApplicationPause(bool pauseStatus)
	{
		// Flushes pending PlayerPrefs writes when the app goes to the background.
		if(pauseStatus)
		{
			PlayerPrefs.Save();
		}
	}

	public class instance
	{
		private const string commonDataPath = "global/language/";

		private LanguageType _GlobalLanguage;

		public Dictionary<string, TransLanguage.TranslateData> textDataTable;

		public event UnityAction<TransLanguageManager.LanguageType> OnGlobalLanguageChange;

		public LanguageType GlobalLanguage
		{
			get{ return _GlobalLanguage; }
			set{
				_GlobalLanguage = value; 
				Init(_GlobalLanguage);
				// Listeners run after Init, so they read the already rebuilt table.
				if(OnGlobalLanguageChange != null)
				{
				    OnGlobalLanguageChange(_GlobalLanguage);
				}
			}
		}


		public void Init(LanguageType language)
		{
			// 세팅된 언어가 다르다면 리소스 캐시를 전부 삭제한다.
			string lastLanguage = PlayerPrefs.GetString(PlPref_LastGlobalLanguage, string.Empty);
			// On first run the stored value is an empty string, which never equals a language
			// name, so it counts as a change.
			if( ! lastLanguage.Equals(language.ToString()) )
			{
				// 캐시 데이터를 모두 정리
				if( AssetBundleManager.bundleCount() > 0 )
				{
					AssetBundleManager.UnloadAll(false);
				}
				// 캐시 폴더를 비운다.
				Caching.CleanCache();

				// 현재 언어 세팅 저장.
				PlayerPrefs.SetString(PlPref_LastGlobalLanguage,language.ToString());
			}


			// The dictionary object is reused when present, so callers holding a reference from
			// getTextDataTable see the new contents.
			if(textDataTable == null)
			{
				textDataTable = new Dictionary<string, TransLanguage.TranslateData>();
			}
			else
			{
				textDataTable.Clear();
			}

			// The path comes from casting the language to languageDataFile, e.g. CHN gives
			// "global/language/lang_chn"; Dictionary.Add throws if the file repeats a key.
			List<TransLanguage.TranslateData> tDataList = XmlParser.Read<TransLanguage.TranslateData>(commonDataPath + ((languageDataFile)language).ToString(), false, false, false);

			for(int i = 0; i < tDataList.Count; i++)
			{
				textDataTable.Add(tDataList[i].key, tDataList[i]);
			}
		}
		
		public string getTranslateText(string key)
		{
			if(textDataTable == null)
			{
				Init(_GlobalLanguage);
			}
			
			if(textDataTable.ContainsKey(key))
			{
				return textDataTable[key].text;
			}
			else
			{
				return string.Empty;
			}
		}

		public Dictionary<string, TransLanguage.TranslateData> getTextDataTable()
		{
			if(textDataTable == null)
			{
				Init(_GlobalLanguage);
			}
			return textDataTable;
		}

		public Dictionary<string, TransLanguage.TranslateData> getTextDataTable(LanguageType language)
		{
			// A non-global language gets a freshly parsed dictionary that is neither cached nor
			// stored, leaving the global table and event untouched.
			if(language != _GlobalLanguage)
			{
				Dictionary<string, TransLanguage.TranslateData> textDic = new Dictionary<string, TransLanguage.TranslateData>();
			
				List<TransLanguage.TranslateData> tDataList = XmlParser.Read<TransLanguage.TranslateData>(commonDataPath + ((languageDataFile)language).ToString(), false, false, false);

				for(int i = 0; i < tDataList.Count; i++)
				{
					textDic.Add(tDataList[i].key, tDataList[i]);
				}

				return textDic;
			}
			else
			{
				if(textDataTable == null)
				{
					Init(_GlobalLanguage);
				}
				
				return textDataTable;
			}
		}

	}
	public static instance Instance = new instance();

	public enum languageDataFile
	{
		lang_kor = (int)LanguageType.KOR,
		lang_jpn = (int)LanguageType.JPN,
		lang_tha = (int)LanguageType.THA,
		lang_chn = (int)LanguageType.CHN,
		lang_eng = (int)LanguageType.ENG
	    
	}

	public static string resPath
	{
		get
		{
			// E.g. with CHN this is "global/res/CHN/".
			return string.Format("global/res/{0}/", Instance.GlobalLanguage.ToString());
		}
	}

	public static string dataPath
	{
		get
		{
			return string.Format("global/data/{0}/", Instance.GlobalLanguage.ToString());
		}
	}
}
