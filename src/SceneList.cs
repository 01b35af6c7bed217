/// <summary>
/// Scene names; each scene's root object carries the scene's BCScene (Permission is permissionManager).
/// </summary>
public enum SceneList
{
	Intro,
	Main,
	Prologue,
	Story,
	MyRoom,
	Date,
	HisRoom,
	Ending,
	Record,
	Resource,
	Competition,
	StoryCover,
	Permission
}
