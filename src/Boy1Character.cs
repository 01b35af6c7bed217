/*
 * Dresses a character drawn from six sprite layers indexed by PART, loading each sprite from the
 * character asset bundle by image name plus ".png". Shop items replace layers and defaults restore
 * them; the couple outfit takes the set layer and clears acc and hair. For the special pose, each
 * layer is swapped through a name map that Init reads from XML, and the normal sprites are saved
 * so NmPose can put them back. Init must therefore run before SpPose, and SpPose must run before
 * NmPose.
 */
using UnityEngine;
using System.Collections.Generic;

public class Boy1Character : Character {

    /// <summary>
    /// Values index both parts and basicImgs, so this order must match both.
    /// </summary>
    public enum PART
    {
        body,
        face,
        hair,
        set,
        acc,
        acc2
    }

    /// <summary>
    /// Shop item whose equipImg_m is compared with the current set sprite name to detect that the
    /// couple look is worn.
    /// </summary>
    const string coupleLookID = "302001";
    
    /// <summary>
    /// Default image name for each PART in enum order; acc and acc2 have no default and stay empty.
    /// </summary>
    public static string[] basicImgs =      { "b1_body_1", "b1_face_1", "b1_hair_1", "b1_set_1", string.Empty, string.Empty };
    
    const string resPath = "Character/b1/";
    
    /// <summary>
    /// Maps a normal-pose sprite name to its special-pose image name; it is filled in Init, and a
    /// repeated name in the XML makes Add throw.
    /// </summary>
    Dictionary<string, string> SpPoseTable = new Dictionary<string, string>();
    /// <summary>
    /// Sprites saved by SpPose, one per part in array order including nulls, which NmPose restores
    /// by index.
    /// </summary>
    List<Sprite> NmPoseTemp = new List<Sprite>();
    
    public override void setPartByItem(ShopManager.ITEMTYPE part, string imgName)
    {
        base.setPartByItem(part, imgName);

        switch (part)
        {
            case ShopManager.ITEMTYPE.face:
                break;
            case ShopManager.ITEMTYPE.acc:
                // The couple look cleared hair and acc, so when it is worn, the default set and
                // hair are restored before the new accessory goes on.
                if (Singleton<ShopManager>.Instance.getShopItemData[coupleLookID].equipImg_m == parts[(int)PART.set].sprite2D.name)
                {
                    setDefaultPart(ShopManager.ITEMTYPE.couple);
                }

                // A missing asset leaves the layer null, and MakePixelPerfect is skipped in that
                // case.
                parts[(int)PART.acc].sprite2D = bundle.LoadAsset<Sprite>(imgName + ".png"); 
                if (parts[(int)PART.acc].sprite2D != null) parts[(int)PART.acc].MakePixelPerfect();

                break;
            case ShopManager.ITEMTYPE.hair:
                break;
            case ShopManager.ITEMTYPE.bottom:
                break;
            case ShopManager.ITEMTYPE.top:
                break;
            case ShopManager.ITEMTYPE.set:
                // Same check as for acc: replacing the set while the couple look is worn first
                // brings back the default hair.
                if (Singleton<ShopManager>.Instance.getShopItemData[coupleLookID].equipImg_m == parts[(int)PART.set].sprite2D.name)
                {
                    setDefaultPart(ShopManager.ITEMTYPE.couple);
                }

                parts[(int)PART.set].sprite2D = bundle.LoadAsset<Sprite>(imgName + ".png");
                if (parts[(int)PART.set].sprite2D != null) parts[(int)PART.set].MakePixelPerfect();
                break;
            // The couple look occupies the set layer and hides hair and accessory;
            // setDefaultPart(couple) later restores set and hair but leaves acc empty.
            case ShopManager.ITEMTYPE.couple:
                parts[(int)PART.set].sprite2D = bundle.LoadAsset<Sprite>(imgName + ".png");
                if (parts[(int)PART.set].sprite2D != null) parts[(int)PART.set].MakePixelPerfect();

                parts[(int)PART.acc].sprite2D = null;
                parts[(int)PART.hair].sprite2D = null;
                break;
        }
    }

    public override void setDefaultPart(ShopManager.ITEMTYPE part)
    {
        base.setDefaultPart(part);

        switch (part)
        {
            case ShopManager.ITEMTYPE.face:
                break;
            case ShopManager.ITEMTYPE.acc:
                // The default accessory is none.
                parts[(int)PART.acc].sprite2D = null;
                break;
            case ShopManager.ITEMTYPE.hair:
                break;
            case ShopManager.ITEMTYPE.bottom:
                break;
            case ShopManager.ITEMTYPE.top:
                break;
            case ShopManager.ITEMTYPE.set:
                // For set, basicImgs gives "b1_set_1", so "b1_set_1.png" is loaded.
                parts[(int)PART.set].sprite2D = bundle.LoadAsset<Sprite>(basicImgs[(int)PART.set] + ".png");
                if (parts[(int)PART.set].sprite2D != null) parts[(int)PART.set].MakePixelPerfect();
                break;
            case ShopManager.ITEMTYPE.couple:
                parts[(int)PART.set].sprite2D = bundle.LoadAsset<Sprite>(basicImgs[(int)PART.set] + ".png");
                if (parts[(int)PART.set].sprite2D != null) parts[(int)PART.set].MakePixelPerfect();

                parts[(int)PART.hair].sprite2D = bundle.LoadAsset<Sprite>(basicImgs[(int)PART.hair]+".png");
                if (parts[(int)PART.hair].sprite2D != null) parts[(int)PART.hair].MakePixelPerfect();
                break;
        }
    }

    public override bool setFace(int faceNum)
    {
        // The base class decides whether faceNum is acceptable; on false, no sprite is changed.
        if(base.setFace(faceNum) == false)
        {
            return false;
        }

        // Face images are numbered from 1, so faceNum 0 loads "b1_face_1.png" and faceNum 2 loads
        // "b1_face_3.png"; an image that isn't found falls back to the basic face.
        int imgNum = faceNum + 1;

        Sprite spr = bundle.LoadAsset<Sprite>("b1_face_" + imgNum + ".png");
        if (spr == null)
        {
            spr = bundle.LoadAsset<Sprite>(basicImgs[(int)PART.face] + ".png");
        }

        parts[(int)PART.face].sprite2D = spr;
        if (parts[(int)PART.face].sprite2D != null) parts[(int)PART.face].MakePixelPerfect();

        return true;
    }
    
    public override void SpPose()
    {
        // Cleared first so the saved list lines up index by index with parts.
        NmPoseTemp.Clear();
        for(int i=0; i<parts.Length; i++)
        {
            NmPoseTemp.Add(parts[i].sprite2D);
            if (parts[i].sprite2D != null)
            {
                // Layers with a mapped special image receive it and the rest are hidden; null
                // layers stay null.
                if (SpPoseTable.ContainsKey(parts[i].sprite2D.name))
                {
                    string partName = ((PART)i).ToString();
                    string resTable = resPath + partName + "/" + SpPoseTable[parts[i].sprite2D.name];
                    parts[i].sprite2D = bundle.LoadAsset<Sprite>(SpPoseTable[parts[i].sprite2D.name] + ".png");
                    parts[i].MakePixelPerfect();
                }
                else
                {
                    parts[i].sprite2D = null;
                }
            }
        }

        // The base pose logic runs only after every layer has been swapped.
        base.SpPose();
    }

    public override void NmPose()
    {
        base.NmPose();

        // Relies on SpPose having saved one sprite per part; if NmPoseTemp is empty, the indexing
        // throws.
        for (int i = 0; i < parts.Length; i++)
        {
            parts[i].sprite2D = NmPoseTemp[i];
            parts[i].MakePixelPerfect();
        }
    }

    public override void Scar(int num)
    {
        base.Scar(num);

        string scarName = string.Empty;
        // num 0 loads "b1_acc_3", num 1 loads "b1_acc_4", and any other number clears the acc2
        // layer.
        if (num == 0)
        {
            scarName = "b1_acc_3";
        }
        else if (num == 1)
        {
            scarName = "b1_acc_4";
        }

        if (scarName != string.Empty)
        {
            parts[(int)PART.acc2].sprite2D = bundle.LoadAsset<Sprite>(scarName + ".png");
            if (parts[(int)PART.acc2].sprite2D != null) parts[(int)PART.acc2].MakePixelPerfect();
        }
        else
        {
            parts[(int)PART.acc2].sprite2D = null;
        }
    }

    public override void Init()
    {
        // Guarded by isInit so the pose table is filled only once; filling it again would throw on
        // duplicate keys.
        if(isInit == false)
        {
            // The bundle is fetched only when none has been assigned yet.
            if (bundle == null) bundle = BundleManager.BundleLogic.getAssetBundle(BundleManager.BundleName.character);

            TextAsset SpPoseMap = bundle.LoadAsset<TextAsset>("SpecialPoseMap1.xml");
            List<SpPoseImgTable> spPosList = XmlParser.Read<SpPoseImgTable>(SpPoseMap.text, false, false, true);
            for (int i=0;i < spPosList.Count; i++)
            {
                SpPoseTable.Add(spPosList[i].NmPose, spPosList[i].SpPose);
            }

            parts[(int)PART.acc2].sprite2D = null;
        }

        // Runs on every Init, so the accessory layer is reset to empty each time.
        setDefaultPart(ShopManager.ITEMTYPE.acc);
        base.Init();
    }
}
