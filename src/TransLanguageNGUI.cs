/*
 * Keeps an NGUI UILabel showing the translation of TextKey in a chosen language, optionally
 * wrapped in StrFormat. It subscribes to global language changes in Awake, so each change swaps
 * the font and reloads the text, and it unsubscribes on destroy.
 */
using UnityEngine;
using System.Collections.Generic;

public class TransLanguageNGUI : MonoBehaviour {
	
	const int languageCount = TransLanguageManager.languageCount;
	public enum FontType {NGUI, Unity}
	public FontType fontType = FontType.NGUI;
	
	[HideInInspector]
	[SerializeField] public TransLanguageManager.LanguageType Language = TransLanguageManager.LanguageType.KOR;
	
	private UILabel textLabel;
	
	private bool isInit = false;
	
	[SerializeField]
	[HideInInspector]
	public UIFont[] font = new UIFont[languageCount];
	
	[SerializeField]
	public string TextKey = string.Empty;
	[SerializeField]
	public string StrFormat = string.Empty;
	
	public class TranslateData
	{
		public string key = string.Empty;
		public string text = string.Empty;
	}
	
	void Init()
	{
		if(!isInit)
		{
			textLabel = GetComponent<UILabel>();
			isInit = true;
		}
	}

	void Awake()
	{
		Init();
		TransLanguageManager.Instance.OnGlobalLanguageChange += setLanguage;
		setLanguage(TransLanguageManager.Instance.GlobalLanguage);
	}

	void OnDestroy()
	{
		if(TransLanguageManager.Instance != null)
		{
			TransLanguageManager.Instance.OnGlobalLanguageChange -= setLanguage;
		}
	}

	public void setLanguage(TransLanguageManager.LanguageType langType)
	{
		Init();
		
		Language = langType;
		if(fontType == FontType.NGUI)
			textLabel.font = font[(int)Language];
		else
		{
			// In Unity mode a null font entry leaves the label's font as it was; otherwise the
			// replacement font's dynamic font takes priority over the entry's own.
			if(font[(int)Language] != null)
			{
				if(font[(int)Language].replacement != null)
					textLabel.trueTypeFont = font[(int)Language].replacement.dynamicFont;
				else
					textLabel.trueTypeFont = font[(int)Language].dynamicFont;
			}
		}
		
		setText(TextKey);
	}

	public void setText(string textKey)
	{
		// An empty key leaves the label untouched.
		if(textKey == string.Empty)
			return;
		
		Init();
		
		TextKey = textKey;
		
		Dictionary<string, TransLanguage.TranslateData> textDataTable = TransLanguageManager.Instance.getTextDataTable(Language);
		
		// A missing key leaves the previous text in place; with StrFormat "[{0}]" and text "OK"
		// the label shows "[OK]".
		if(textDataTable.ContainsKey(textKey))
		{
			string str = textDataTable[TextKey].text;
			
			textLabel.text = string.Empty;
			
			if(StrFormat != string.Empty)
				textLabel.text = string.Format(StrFormat, str);
			else
				textLabel.text = str;
		}
	}
}
