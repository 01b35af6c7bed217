/*
 * Keeps a Unity UI Text showing the translation of TextKey in the current global language,
 * switching font and text whenever the global language changes while the component is enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class TransLanguage : MonoBehaviour {
	
	[HideInInspector]
	public TransLanguageManager.LanguageType Language;
	
	private Text textLabel;
	public string TextKey = string.Empty;
	
	[HideInInspector]
	public Font[] font = new Font[TransLanguageManager.languageCount];

	public class TranslateData
	{
		public string key = string.Empty;
		public string text = string.Empty;
	}
	
	void Awake()
	{
		textLabel = GetComponent<Text>();
	}
	
	void OnEnable()
	{
		TransLanguageManager.Instance.OnGlobalLanguageChange += setLanguage;
		
		// Skips the reload when the component already shows the global language.
		if(Language != TransLanguageManager.Instance.GlobalLanguage)
			setLanguage(TransLanguageManager.Instance.GlobalLanguage);
	}
	
	void OnDisable()
	{
		if(TransLanguageManager.Instance != null)
		{
			TransLanguageManager.Instance.OnGlobalLanguageChange -= setLanguage;
		}
	}

	public void setLanguage(TransLanguageManager.LanguageType langType)
	{
		Language = langType;
		
		textLabel.font = font[(int)Language];
		setText (TextKey);
	}
	
	public void setText(string textKey)
	{
		TextKey = textKey;
		
		// A key missing from the table throws KeyNotFoundException from the dictionary indexer.
		string str = TransLanguageManager.Instance.textDataTable[TextKey].text;
		
		textLabel.text = str;
	}
}
