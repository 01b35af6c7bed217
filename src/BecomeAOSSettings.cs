/*
 * Lazily supplies one shared settings object, loading the Resources asset named SettingsAssetName,
 * or creating a blank in-memory one when no such asset exists.
 */
using UnityEngine;

public class BecomeAOSSettings : BecomeDataSettings
{
	
	public const string SettingsAssetName = "BecomeAOSSettings";
	
	public const string SettingsAssetExtension = ".asset";
	
	private static BecomeAOSSettings instance;
	
    public static BecomeAOSSettings Instance
    {
        get
        {
			// Unity's overloaded null check also treats a destroyed object as null, so it gets
			// reloaded.
			if (instance == null) {
				instance = Resources.Load(SettingsAssetName) as BecomeAOSSettings;
				if (instance == null) {
					instance = ScriptableObject.CreateInstance<BecomeAOSSettings>();
				}
			}
			return instance;
        }
    }
	

}
