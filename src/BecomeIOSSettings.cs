/*
 * Same lazy load-or-create singleton pattern, with an added URLSchemes string kept in the asset.
 */
using UnityEngine;

public class BecomeIOSSettings : BecomeDataSettings {
	
	public const string SettingsAssetName = "BecomeIOSSettings";
	
	public const string SettingsAssetExtension = ".asset";

	public string URLSchemes;
	
	private static BecomeIOSSettings instance;
	
    public static BecomeIOSSettings Instance
    {
        get
        {
			if (instance == null) {
				instance = Resources.Load(SettingsAssetName) as BecomeIOSSettings;
				if (instance == null) {
					// A created fallback is not saved as an asset, so URLSchemes starts null
					// there.
					instance = ScriptableObject.CreateInstance<BecomeIOSSettings>();
				}
			}
			return instance;
        }
    }
	

}
