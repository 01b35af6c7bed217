/*
 * Base for dressable characters. It holds the part sprites and asset bundle, tracks whether the
 * special pose is shown, and registers equipable instances with the shop manager once, on Init.
 */
using UnityEngine;

public class Character : MonoBehaviour
{
	protected const string xmlpath = "Character/xml/"; //XML檔的路徑

	public int chIdx;
	public bool isEquipableCharacter;
	public Vector3[] positions = new Vector3[3];

	public UI2DSprite[] parts;
	protected AssetBundle bundle;
	protected bool isSpPose;
	protected bool isInit;

	public virtual void setPartByItem(ShopManager.ITEMTYPE part, string imgName)
	{}
	public virtual void setDefaultPart(ShopManager.ITEMTYPE part)
	{}
	/// <summary>
	/// faceNum 11 switches to the special pose (only if not already in it) and returns false so
	/// overrides skip loading a face. Any other number leaves the special pose first and returns
	/// true.
	/// </summary>
	public virtual bool setFace(int faceNum)
	{
		if(faceNum == 11)
		{
			if(!isSpPose) SpPose();
			return false;
		}
		else
		{
			if(isSpPose)
			{
				NmPose();
			}
		}
		return true;
	}	
	public virtual void SpPose()
	{
		isSpPose = true;
	}
	
	public virtual void NmPose()
	{
		isSpPose = false;
	}
	
	public virtual void Scar(int num)
	{}

	/// <summary>
	/// Equipable characters join ShopManager.mainCharacters[chIdx] and get an immediate
	/// characterUpdate; isInit limits this to one run even when Awake and other callers both invoke
	/// Init.
	/// </summary>
	public virtual void Init ()
	{	
		if(!isInit)
		{	
			if(bundle == null)
			{
				bundle = BundleManager.BundleLogic.getAssetBundle(BundleManager.BundleName.character);
			}
		
			if(isEquipableCharacter)
			{
				Singleton<ShopManager>.Instance.mainCharacters[chIdx].Add(this);
				Singleton<ShopManager>.Instance.characterUpdate(this);

			}
			isInit = true;
		}
	}
	
	public virtual void Awake()
	{
		if(!isInit)
		{
			Init();
		}
	}
	
	/// <summary>
	/// Unregisters only while the shop manager still exists, then drops every part sprite.
	/// </summary>
	public virtual void OnDestroy()
	{
		if (isEquipableCharacter && Singleton<ShopManager>.Instance != null) {
            Singleton<ShopManager>.Instance.mainCharacters[chIdx].Remove(this);
        }
				
		for (int i=0; i < parts.Length; i++) {
			parts[i].sprite2D = null;
		}		
	}
}
