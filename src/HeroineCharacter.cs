/*
 * Dresses the heroine from per-part sprites and keeps the chosen item for each part in the static
 * tempImgs. That lets a full-body set or couple outfit be taken off and the earlier pieces
 * restored. Equipping any single piece over a set first removes the set through setDefaultPart,
 * which clears the set slot and replays the remembered items through setPartByItem. Faces are
 * built from a make prefix in nowMake plus an expression number. basicImgs, tempImgs and nowMake
 * are static, so every heroine instance shares them.
 */
using UnityEngine;

public class HeroineCharacter : Character {
	/// <summary>
	/// Indices into parts; ITEMTYPE names are matched to these by name, so face, acc, hair, bottom,
	/// top and set must exist here.
	/// </summary>
	public enum PART { body = 0, top_b, bottom, top, hair, acc, set, face };
	
	const string resPath = "Character/Heroine/";
	
	public GameObject[] Presents;
    
	/// <summary>
	/// Default image per PART; empty entries have no default image name.
	/// </summary>
	public static string[] basicImgs = {string.Empty, "g1_top_1b", "g1_bottom_1", "g1_top_1", "g1_hair_1", string.Empty, string.Empty, "g1_face_1_"};
	/// <summary>
	/// Currently chosen image per PART, starting from the defaults; it is read back when a set is
	/// removed.
	/// </summary>
	public static string[] tempImgs  = {string.Empty, "g1_top_1b", "g1_bottom_1", "g1_top_1", "g1_hair_1", string.Empty, string.Empty, "g1_face_1_"};
	
	/// <summary>
	/// Prefix of the current face make; expression sprites are this prefix plus a number.
	/// </summary>
	public static string nowMake = "g1_face_1_";
	
	public override void setPartByItem (ShopManager.ITEMTYPE type, string imgName)
	{
        base.setPartByItem(type, imgName);

        switch (type) {
            case ShopManager.ITEMTYPE.face:
                // Any single piece worn over a set first takes the set off and restores the
                // remembered pieces.
                if (parts[(int)PART.set].sprite2D != null) setDefaultPart(ShopManager.ITEMTYPE.couple);
                nowMake = imgName;
                // Example: the prefix "g1_face_1_" loads "g1_face_1_1.png", the first expression.
                parts[(int)PART.face].sprite2D = bundle.LoadAsset<Sprite>(nowMake + 1 + ".png");
                if (parts[(int)PART.face].sprite2D != null) parts[(int)PART.face].MakePixelPerfect();
                break;
            case ShopManager.ITEMTYPE.acc:
                if (parts[(int)PART.set].sprite2D != null) setDefaultPart(ShopManager.ITEMTYPE.couple);
                parts[(int)PART.acc].sprite2D = bundle.LoadAsset<Sprite>(imgName + ".png");
                if (parts[(int)PART.acc].sprite2D != null) parts[(int)PART.acc].MakePixelPerfect();
                break;
            case ShopManager.ITEMTYPE.hair:
                if (parts[(int)PART.set].sprite2D != null) setDefaultPart(ShopManager.ITEMTYPE.couple);
                parts[(int)PART.hair].sprite2D = bundle.LoadAsset<Sprite>(imgName + ".png");
                if (parts[(int)PART.hair].sprite2D != null) parts[(int)PART.hair].MakePixelPerfect();
                break;
            case ShopManager.ITEMTYPE.bottom:
                if (parts[(int)PART.set].sprite2D != null) setDefaultPart(ShopManager.ITEMTYPE.couple);
                parts[(int)PART.bottom].sprite2D = bundle.LoadAsset<Sprite>(imgName + ".png");
                if (parts[(int)PART.bottom].sprite2D != null) parts[(int)PART.bottom].MakePixelPerfect();
                break;
            case ShopManager.ITEMTYPE.top:
                if (parts[(int)PART.set].sprite2D != null) setDefaultPart(ShopManager.ITEMTYPE.couple);
                parts[(int)PART.top].sprite2D = bundle.LoadAsset<Sprite>(imgName + ".png");
                if (parts[(int)PART.top].sprite2D != null) parts[(int)PART.top].MakePixelPerfect();
                // Tops have a back layer named with a trailing "b"; for example, "g1_top_1" also
                // loads "g1_top_1b.png" into top_b.
                parts[(int)PART.top_b].sprite2D = bundle.LoadAsset<Sprite>(imgName + "b.png");
                if (parts[(int)PART.top_b].sprite2D != null) parts[(int)PART.top_b].MakePixelPerfect();
                break;
            case ShopManager.ITEMTYPE.set:
                // A set or couple outfit replaces every clothing layer and the hair; face and body
                // stay.
                parts[(int)PART.set].sprite2D = bundle.LoadAsset<Sprite>(imgName + ".png");
                if (parts[(int)PART.set].sprite2D != null) parts[(int)PART.set].MakePixelPerfect();
                parts[(int)PART.acc].sprite2D      = null;
                parts[(int)PART.hair].sprite2D     = null;
                parts[(int)PART.bottom].sprite2D   = null;
                parts[(int)PART.top].sprite2D      = null;
                parts[(int)PART.top_b].sprite2D    = null;
                break;
            case ShopManager.ITEMTYPE.couple:
                parts[(int)PART.set].sprite2D = bundle.LoadAsset<Sprite>(imgName + ".png");
                if (parts[(int)PART.set].sprite2D != null) parts[(int)PART.set].MakePixelPerfect();
                parts[(int)PART.acc].sprite2D    = null;
                parts[(int)PART.hair].sprite2D   = null;
                parts[(int)PART.bottom].sprite2D = null;
                parts[(int)PART.top].sprite2D    = null;
                parts[(int)PART.top_b].sprite2D  = null;
                break;
        }
        
        // The couple outfit is remembered in the set slot. Other types are stored by matching the
        // ITEMTYPE name to a PART name, and Enum.Parse throws if no PART has that name.
        if (type == ShopManager.ITEMTYPE.couple)
            tempImgs[(int)PART.set]  = imgName;
        else
            tempImgs[(int)System.Enum.Parse(typeof(PART),type.ToString())]  = imgName;
	}
    public override void setDefaultPart (ShopManager.ITEMTYPE type)
    {
        base.setDefaultPart(type);

        switch (type) {
            case ShopManager.ITEMTYPE.face:
                // Resets the make prefix so later setFace calls use the default face.
                nowMake = basicImgs[(int)PART.face];
                parts[(int)PART.face].sprite2D = bundle.LoadAsset<Sprite>(basicImgs[(int)PART.face] + 1 + ".png");
                if (parts[(int)PART.face].sprite2D != null) parts[(int)PART.face].MakePixelPerfect();
                break;
            case ShopManager.ITEMTYPE.acc:
                parts[(int)PART.acc].sprite2D = bundle.LoadAsset<Sprite>(basicImgs[(int)PART.acc] + ".png");
                if (parts[(int)PART.acc].sprite2D != null) parts[(int)PART.acc].MakePixelPerfect();
                break;
            case ShopManager.ITEMTYPE.hair:
                parts[(int)PART.hair].sprite2D = bundle.LoadAsset<Sprite>(basicImgs[(int)PART.hair] + ".png");
                if (parts[(int)PART.hair].sprite2D != null) parts[(int)PART.hair].MakePixelPerfect();
                break;
            case ShopManager.ITEMTYPE.bottom:
                parts[(int)PART.bottom].sprite2D = bundle.LoadAsset<Sprite>(basicImgs[(int)PART.bottom] + ".png");
                if (parts[(int)PART.bottom].sprite2D != null) parts[(int)PART.bottom].MakePixelPerfect();
                break;
            case ShopManager.ITEMTYPE.top:
                parts[(int)PART.top].sprite2D = bundle.LoadAsset<Sprite>(basicImgs[(int)PART.top] + ".png");
                if (parts[(int)PART.top].sprite2D != null) parts[(int)PART.top].MakePixelPerfect();
                parts[(int)PART.top_b].sprite2D  = bundle.LoadAsset<Sprite>(basicImgs[(int)PART.top_b] + ".png");
                if (parts[(int)PART.top_b].sprite2D != null) parts[(int)PART.top_b].MakePixelPerfect();
                break;
            case ShopManager.ITEMTYPE.set:
                // The set is cleared first so the replayed setPartByItem calls see no set and
                // don't call back into here; those calls also rewrite tempImgs with the same
                // values.
                parts[(int)PART.set].sprite2D = null;
                setPartByItem(ShopManager.ITEMTYPE.face, tempImgs[(int)PART.face]);
                setPartByItem(ShopManager.ITEMTYPE.acc, tempImgs[(int)PART.acc]);
                setPartByItem(ShopManager.ITEMTYPE.hair, tempImgs[(int)PART.hair]);
                setPartByItem(ShopManager.ITEMTYPE.bottom, tempImgs[(int)PART.bottom]);
                setPartByItem(ShopManager.ITEMTYPE.top, tempImgs[(int)PART.top]);
                break;
            case ShopManager.ITEMTYPE.couple:
                parts[(int)PART.set].sprite2D = null;
                setPartByItem(ShopManager.ITEMTYPE.face, tempImgs[(int)PART.face]);
                setPartByItem(ShopManager.ITEMTYPE.acc, tempImgs[(int)PART.acc]);
                setPartByItem(ShopManager.ITEMTYPE.hair, tempImgs[(int)PART.hair]);
                setPartByItem(ShopManager.ITEMTYPE.bottom, tempImgs[(int)PART.bottom]);
                setPartByItem(ShopManager.ITEMTYPE.top, tempImgs[(int)PART.top]);
                break;
        }
        
        // The slot is reset to its default afterwards, so after set or couple the remembered set
        // becomes empty.
        if (type == ShopManager.ITEMTYPE.couple)
            tempImgs[(int)PART.set]  = basicImgs[(int)PART.set];
        else
            tempImgs[(int)System.Enum.Parse(typeof(PART),type.ToString())]  = basicImgs[(int)System.Enum.Parse(typeof(PART),type.ToString())];
    }

	public override bool setFace (int faceNum)
	{
		base.setFace (faceNum);
		
		int faceNum2 = faceNum+1;
		// Example: faceNum 0 loads nowMake + "1.png"; faceNum 2 or 4 (numbers 3 and 5) always uses
		// the "g1_face_1_" prefix, whatever make is on.
		string path =  nowMake;
		if(faceNum2==3||faceNum2==5)
		{
			path = "g1_face_1_";
		}
		
		parts[(int)PART.face].sprite2D =  bundle.LoadAsset<Sprite>  (path + faceNum2 + ".png");
		if(parts[(int)PART.face].sprite2D!=null) parts[(int)PART.face].MakePixelPerfect();
        return true;
	}

    public override void Awake ()
    {
        base.Awake ();
        // Each present is shown only if its matching IsPropose flag is set; IsPropose needs at
        // least Presents.Length entries.
        for (int i = 0; i < Presents.Length; i++)
        {
            Presents[i].SetActive(Singleton<DataTable>.Instance.IsPropose[i]);
        }
    }
}
