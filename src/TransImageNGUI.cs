/*
 * Swaps the sprite on an NGUI UI2DSprite to match the current language, taking it either from a
 * per-language Sprite array or from a named asset in a per-language asset bundle. It registers
 * with TransLanguageManager on Start, so later global language changes reapply the image, and it
 * unregisters on destroy.
 */
using UnityEngine;
using static BundleManager;

public class TransImageNGUI : MonoBehaviour {
	
	[HideInInspector]
	public TransLanguageManager.LanguageType Language;
	public enum ResType{Local,Bundle}

	[HideInInspector]
	public ResType ResourceType;
	public bool nativeSize;
	
	private bool isButton;

	[HideInInspector]
	public Sprite[] image = new Sprite[TransLanguageManager.languageCount];
	[HideInInspector]
	public string[] bundleName = new string[TransLanguageManager.languageCount];
	[HideInInspector]
	public string[] ResName = new string[TransLanguageManager.languageCount];
	
	private UI2DSprite targetSprite;
	private bool isInit;

	/// <summary>
	/// Guarded by isInit so setLanguage works even if another object calls it before Awake.
	/// </summary>
	void Init()
	{
		if(!isInit)
		{
			targetSprite = GetComponent<UI2DSprite>();
			
			isButton = GetComponent<UIButton>() != null;
			isInit = true;
		}
	}

	public void setLanguage(TransLanguageManager.LanguageType langType)
	{
		Init();
		
		Language = langType;
		
		switch(ResourceType)
		{
		case ResType.Local:
			
			// On a button the sprite goes to UIButton.normalSprite2D rather than sprite2D.
			if(isButton)
			{
				targetSprite.GetComponent<UIButton>().normalSprite2D = image[(int)Language];
			}else
			{
				targetSprite.sprite2D = image[(int)Language];
			}
			if(nativeSize)
			{
				targetSprite.MakePixelPerfect();
			}
			break;
			
		case ResType.Bundle:
			
			AssetBundle langBundle = BundleLogic.getAssetBundle(bundleName[(int)Language]);
			
			if(isButton)
			{
				targetSprite.GetComponent<UIButton>().normalSprite2D = langBundle.LoadAsset<Sprite>(ResName[(int)Language]);
			}else
			{
				targetSprite.sprite2D = langBundle.LoadAsset<Sprite>(ResName[(int)Language]);
			}
			
			if(nativeSize)
			{
				targetSprite.MakePixelPerfect();
			}
			
			break;	
		}
	}

	void Awake()
	{
		Init();
	}

	void Start()
	{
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
	
	/// <summary>
	/// Reapplies the current global language before reading sprite2D.
	/// </summary>
	public Sprite getSprite()
	{
		setLanguage(TransLanguageManager.Instance.GlobalLanguage);
		return targetSprite.sprite2D;
	}
}
