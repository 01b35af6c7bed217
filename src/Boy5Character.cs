/*
 * Dresses a layered boy character from per-part sprites in a shared asset bundle, and swaps hair,
 * outfit and face images as shop items are equipped or removed. setPartByItem and setDefaultPart
 * keep hair and outfit consistent with each other. They collapse hat hairstyles to a hood or
 * non-hood variant and reorder sprite depths so the hood or couple outfit draws above the face.
 * Init fills a name map from an XML asset. SpPose uses that map to replace each part's sprite with
 * its special-pose counterpart, and NmPose puts the saved sprites back.
 */
using UnityEngine;
using System.Collections.Generic;

public class Boy5Character : Character {
    /// <summary>
    /// Each value indexes the inherited parts array, so parts must hold at least five entries in
    /// this order.
    /// </summary>
    public enum PART { 
        body = 0,
        set = 1,
        face = 2,
        hair = 3,
        eyePatch = 4,
    }
    
    /// <summary>
    /// Shop item key whose equipImg_m image marks the couple outfit; if the set slot shows that
    /// image, equipping hair or a set reverts the couple look first.
    /// </summary>
    const string coupleLookID = "306001";
    const string resPath = "Character/b5/";
    const int startDepth = 10;

    
    /// <summary>
    /// Maps a normal-pose sprite name to its special-pose sprite name; Init fills it once.
    /// </summary>
    Dictionary<string, string> SpPoseTable = new Dictionary<string, string>();
	/// <summary>
	/// Sprites saved by SpPose, one per parts index, so NmPose can restore them; the list is empty
	/// outside a special pose.
	/// </summary>
	List<Sprite> NmPoseTemp				   = new List<Sprite>();
    
	/// <summary>
	/// Default image per PART index; the set, face and hair entries are the fallbacks loaded below.
	/// </summary>
	static string[]     basicImgs = new string[] { "b5_body_1", "b5_set_1", "b5_face_1", "b5_hair_1" , "b5_face_7"};
    /// <summary>
    /// Hat hairstyles; any of them is shown as hatImgs[1] under the hood and as hatImgs[0]
    /// otherwise.
    /// </summary>
    static List<string> hatImgs   = new List<string>() { "b5_hair_2", "b5_hair_3", "b5_hair_5" ,"b5_hair_6"};
    /// <summary>
    /// The set image that counts as the hood, which changes both the hair choice and the draw
    /// order.
    /// </summary>
    const string        hoodImg   = "b5_set_2";

	public override void setPartByItem (ShopManager.ITEMTYPE part, string imgName)
	{
        base.setPartByItem(part, imgName);

        switch (part) {
            case ShopManager.ITEMTYPE.face:
                break;
            case ShopManager.ITEMTYPE.acc:
                break;
            case ShopManager.ITEMTYPE.hair:
                // A hair change while the couple outfit is on reverts to the default set first,
                // since the couple look clears hair.
                if (Singleton<ShopManager>.Instance.getShopItemData[coupleLookID].equipImg_m == parts[(int)PART.set].sprite2D.name) {
                    setDefaultPart(ShopManager.ITEMTYPE.couple);
                }

                // Example: picking "b5_hair_5" while the set slot shows "b5_set_2" loads
                // "b5_hair_3.png"; with any other set it loads "b5_hair_2.png".
                if (hatImgs.Contains(imgName)) {
                    if (parts[(int)PART.set].sprite2D.name == hoodImg) {
                        parts[(int)PART.hair].sprite2D = bundle.LoadAsset<Sprite>(hatImgs[1] + ".png");
                    } else {
                        parts[(int)PART.hair].sprite2D = bundle.LoadAsset<Sprite>(hatImgs[0] + ".png");
                    }
                } else {
                    parts[(int)PART.hair].sprite2D = bundle.LoadAsset<Sprite>(imgName + ".png");
                }
                // LoadAsset returns null for a missing sprite, so resizing is skipped then.
                if (parts[(int)PART.hair].sprite2D != null) {
                    parts[(int)PART.hair].MakePixelPerfect();
                }
                break;
            case ShopManager.ITEMTYPE.bottom:
                break;
            case ShopManager.ITEMTYPE.top:
                break;
            case ShopManager.ITEMTYPE.set:
                if (Singleton<ShopManager>.Instance.getShopItemData[coupleLookID].equipImg_m == parts[(int)PART.set].sprite2D.name) {
                    setDefaultPart(ShopManager.ITEMTYPE.couple);
                }
                
                // A hat already worn is swapped to the variant that fits the incoming set before
                // the set itself changes.
                if (parts[(int)PART.hair].sprite2D != null && hatImgs.Contains(parts[(int)PART.hair].sprite2D.name)) {
                    if (imgName == hoodImg) {
                        parts[(int)PART.hair].sprite2D = bundle.LoadAsset<Sprite>(hatImgs[1] + ".png");
                    } else {
                        parts[(int)PART.hair].sprite2D = bundle.LoadAsset<Sprite>(hatImgs[0] + ".png");
                    }

                    if (parts[(int)PART.hair].sprite2D != null) {
                        parts[(int)PART.hair].MakePixelPerfect();
                    }
                }
                parts[(int)PART.set].sprite2D = bundle.LoadAsset<Sprite>(imgName + ".png");
                if (parts[(int)PART.set].sprite2D != null) {
                    parts[(int)PART.set].MakePixelPerfect();
                }
                    
                // Under the hood the set draws above the face (body 10, face 11, set 12, hair 13);
                // other sets draw below it (set 11, face 12). The plain default hair is hidden
                // under the hood, but other hairstyles stay.
                if (imgName == hoodImg) {
                    parts[(int)PART.body].depth = startDepth;
                    parts[(int)PART.face].depth = 11;
                    parts[(int)PART.set].depth  = 12;
                    parts[(int)PART.hair].depth = 13;
                    if (parts[(int)PART.hair].sprite2D != null && parts[(int)PART.hair].sprite2D.name == basicImgs[(int)PART.hair]) {
                        parts[(int)PART.hair].sprite2D = null;
                    }
                } else {
                    parts[(int)PART.body].depth = startDepth;
                    parts[(int)PART.set].depth  = 11;
                    parts[(int)PART.face].depth = 12;
                    parts[(int)PART.hair].depth = 13;
                }
                break;
            case ShopManager.ITEMTYPE.couple:
                // The couple outfit clears hair and uses the same draw order as the hood.
                parts[(int)PART.set].sprite2D = bundle.LoadAsset<Sprite>(imgName + ".png");
                if (parts[(int)PART.set].sprite2D != null) {
                    parts[(int)PART.set].MakePixelPerfect();
                }
                parts[(int)PART.hair].sprite2D = null;

                parts[(int)PART.body].depth = startDepth;
                parts[(int)PART.face].depth = 11;
                parts[(int)PART.set].depth  = 12;
                parts[(int)PART.hair].depth = 13;
                break;
        }
	}
	public override void setDefaultPart (ShopManager.ITEMTYPE part)
	{
        base.setDefaultPart(part);

        switch (part) {
            case ShopManager.ITEMTYPE.face:
                break;
            case ShopManager.ITEMTYPE.acc:
                break;
            case ShopManager.ITEMTYPE.hair:
                // Under the hood no default hair is shown; otherwise the default hairstyle is
                // reloaded.
                if (parts[(int)PART.set].sprite2D.name == hoodImg) {
                    parts[(int)PART.hair].sprite2D = null;
                } else {
                    parts[(int)PART.hair].sprite2D = bundle.LoadAsset<Sprite>(basicImgs[(int)PART.hair] + ".png");
                    if (parts[(int)PART.hair].sprite2D != null) {
                        parts[(int)PART.hair].MakePixelPerfect();
                    }
                }
                break;
            case ShopManager.ITEMTYPE.bottom:
                break;
            case ShopManager.ITEMTYPE.top:
                break;
            case ShopManager.ITEMTYPE.set:
                // Restores the default set, then repairs hair. Hair cleared by the hood or couple
                // outfit is reloaded through the hair case, and a hat is switched to its non-hood
                // variant.
                parts[(int)PART.set].sprite2D = bundle.LoadAsset<Sprite>(basicImgs[(int)PART.set] + ".png");
                if (parts[(int)PART.set].sprite2D != null) {
                    parts[(int)PART.set].MakePixelPerfect();
                }
                    
                if (parts[(int)PART.hair].sprite2D == null) {
                    setDefaultPart(ShopManager.ITEMTYPE.hair);
                } else if (hatImgs.Contains(parts[(int)PART.hair].sprite2D.name)) {
                    parts[(int)PART.hair].sprite2D = bundle.LoadAsset<Sprite>(hatImgs[0] + ".png");
                }

                parts[(int)PART.body].depth = startDepth;
                parts[(int)PART.set].depth  = 11;
                parts[(int)PART.face].depth = 12;
                parts[(int)PART.hair].depth = 13;
                break;
            case ShopManager.ITEMTYPE.couple:
                // Removing the couple outfit is handled the same way as restoring the default set.
                setDefaultPart(ShopManager.ITEMTYPE.set);
                break;
        }
        
	}
	public override bool setFace(int faceNum)
	{
		// base returns false for the special-pose face, which needs no face sprite here.
		if(!base.setFace(faceNum))return false;
		
		// Face files are numbered from 1, so faceNum 0 loads "b5_face_1.png"; a missing file falls
		// back to the default face.
		int faceNum2 = faceNum+1;
		Sprite face =  bundle.LoadAsset<Sprite>  (string.Format("b5_face_{0}.png", faceNum2));
        if (face == null) face = bundle.LoadAsset<Sprite>(basicImgs[(int)PART.face] + ".png");
		
        // The eye patch part is shown only for faceNum 4.
        parts[(int)PART.eyePatch].gameObject.SetActive(faceNum == 4);
		parts[(int)PART.face].sprite2D = face;
		if(parts[(int)PART.face].sprite2D!=null) parts[(int)PART.face].MakePixelPerfect();
        return true;
	}

	public override void SpPose()
	{

		// Every sprite is saved before it is replaced, null ones included, so NmPoseTemp stays
		// index-aligned with parts. Sprites with no entry in SpPoseTable are hidden, and null
		// sprites stay null.
		for (int i = 0; i < parts.Length; i++)
		{	
			//記錄目前的sprite(圖片)
			NmPoseTemp.Add(parts[i].sprite2D);
			
			if (parts[i].sprite2D != null)
				if(SpPoseTable.ContainsKey(parts[i].sprite2D.name))
				{
					string partName = ((PART)i).ToString();
					
					string path = string.Format("{0}{1}/{2}", resPath, partName, SpPoseTable[parts[i].sprite2D.name]);
					parts[i].sprite2D = bundle.LoadAsset<Sprite>(SpPoseTable[parts[i].sprite2D.name] + ".png");
					parts[i].MakePixelPerfect();
				}
				else
				{
					parts[i].sprite2D = null;
				}
		}
    
		// base sets isSpPose only after the swap; base.setFace checks that flag before calling
		// NmPose.
		base.SpPose ();
	}

	public override void NmPose ()
	{
		// Restores by index, so it relies on SpPose having filled NmPoseTemp with parts.Length
		// entries; Clear lets the next SpPose start from an empty list.
		base.NmPose ();
		
		for (int i = 0; i < parts.Length; i++)
		{	
			//將他丟原本的圖
			parts[i].sprite2D = NmPoseTemp[i];
			parts[i].MakePixelPerfect();
		}
		
		NmPoseTemp.Clear();
	}

	public override void Init ()
	{	
		// The map is built only before base.Init sets isInit, so repeated Init calls don't add the
		// rows again; Dictionary.Add throws if the XML repeats a normal-pose name.
		if(!isInit)
		{	
			if(bundle == null)
			{
				bundle = BundleManager.BundleLogic.getAssetBundle(BundleManager.BundleName.character);
			}
			
			TextAsset textXML = bundle.LoadAsset<TextAsset>("SpecialPoseMap5.xml");
			
			
			List<SpPoseImgTable> spPosList;
			spPosList = XmlParser.Read<SpPoseImgTable>(textXML.text,false, false, true);
		
			
			for (int i = 0; i < spPosList.Count; i++)
			{
				SpPoseTable.Add (spPosList[i].NmPose, spPosList[i].SpPose);
			}
		
		}	
		base.Init ();
	}
}
/// <summary>
/// One row of the pose map: Init uses NmPose as the key and SpPose as the sprite name to load in
/// the special pose.
/// </summary>
public class SpPoseImgTable {

	public string NmPose;
	public string SpPose;
}
