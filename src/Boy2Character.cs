/*
 * Dresses and poses the b2 character by swapping sprites in the parts array, indexed by PART, with
 * images loaded from the character asset bundle. Init fills SpPoseTable from an XML map of
 * normal-pose to special-pose image names. SpPose snapshots every slot into NmPoseTemp and swaps
 * in the mapped images, and NmPose restores that snapshot. setPartByItem applies shop items and
 * first undoes the couple look through setDefaultPart, which reloads basic images.
 */
using UnityEngine;
using System.Collections.Generic;
using static BundleManager;

/// <summary>
/// Boy2のキャラクタークラス
/// </summary>
public class Boy2Character : Character
{
    #region 変数

    /// <summary>ペアルックの場合に使わないパーツカラのIDを入れる</summary>
    private const string coupleLookID = "303001";

    /// <summary>リソースフォルダへのパス</summary>
    private const string resPath = "Character/b2/";

    /// <summary>SpecialPose用のテーブル</summary>
    private Dictionary<string, string> SpPoseTable = new Dictionary<string, string>();

    /// <summary>通常時のポージングの記録用</summary>
    private List<Sprite> NmPoseTemp = new List<Sprite>();

    /// <summary>setFaceで顔の画像製作に使う画像名</summary>
    public static string[] basicImgs = new string[5]
    {
        "b2_body_1" , "b2_face_1" , "b2_hair_1" , "b2_set_1" , string.Empty
    };

    /// <summary>
    /// These values index both parts and basicImgs, so their order must match the slot order of
    /// parts and the entry order of basicImgs.
    /// </summary>
    public enum PART
    {
        body = 0,
        face,
        hair,
        set,
        acc
    }

    #endregion 変数

    /// <summary>
    /// 着替えを行う
    /// </summary>
    /// <param name="part"></param>
    /// <param name="imgName"></param>
    public override void setPartByItem(ShopManager.ITEMTYPE part, string imgName)
    {
        base.setPartByItem(part, imgName);
        switch (part)
        {
            case ShopManager.ITEMTYPE.face:
                break;
            case ShopManager.ITEMTYPE.acc:
                // If the worn outfit is the couple item's equipImg_m image, the couple look is
                // undone first. That reset empties the accessory slot, so it must run before the
                // new accessory loads or it would erase it.
                if (Singleton<ShopManager>.Instance.getShopItemData[coupleLookID].equipImg_m == parts[(int)PART.set].sprite2D.name)
                {
                    setDefaultPart(ShopManager.ITEMTYPE.couple);
                }

                // The asset name is imgName plus .png. MakePixelPerfect runs only when a sprite
                // was found, and a missing asset leaves the slot empty.
                parts[(int)PART.acc].sprite2D = bundle.LoadAsset<Sprite>(imgName + ".png");
                if (parts[(int)PART.acc].sprite2D != null)
                {
                    parts[(int)PART.acc].MakePixelPerfect();
                }

                break;
            case ShopManager.ITEMTYPE.hair:
                break;
            case ShopManager.ITEMTYPE.bottom:
                break;
            case ShopManager.ITEMTYPE.top:
                break;
            case ShopManager.ITEMTYPE.set:
                // The couple reset restores basic hair and clears the accessory before the new
                // outfit replaces the set slot.
                if (Singleton<ShopManager>.Instance.getShopItemData[coupleLookID].equipImg_m == parts[(int)PART.set].sprite2D.name)
                {
                    setDefaultPart(ShopManager.ITEMTYPE.couple);
                }

                parts[(int)PART.set].sprite2D = bundle.LoadAsset<Sprite>(imgName + ".png");
                if (parts[(int)PART.set].sprite2D != null)
                {
                    parts[(int)PART.set].MakePixelPerfect();
                }

                break;
            case ShopManager.ITEMTYPE.couple:
                // A couple outfit empties the hair slot; setDefaultPart(couple) is what reloads
                // the basic hair.
                parts[(int)PART.set].sprite2D = bundle.LoadAsset<Sprite>(imgName + ".png");
                if (parts[(int)PART.set].sprite2D != null)
                {
                    parts[(int)PART.set].MakePixelPerfect();
                }

                parts[(int)PART.hair].sprite2D = null;
                break;
        }
    }

    /// <summary>
    /// 指定箇所を初期設定に戻す
    /// </summary>
    /// <param name="part"></param>
    public override void setDefaultPart(ShopManager.ITEMTYPE part)
    {
        base.setDefaultPart(part);
        switch (part)
        {
            case ShopManager.ITEMTYPE.face:
                break;
            case ShopManager.ITEMTYPE.acc:
                parts[(int)PART.acc].sprite2D = null;
                break;
            case ShopManager.ITEMTYPE.hair:
                break;
            case ShopManager.ITEMTYPE.bottom:
                break;
            case ShopManager.ITEMTYPE.top:
                break;
            case ShopManager.ITEMTYPE.set:
                parts[(int)PART.set].sprite2D = bundle.LoadAsset<Sprite>(basicImgs[(int)PART.set] + ".png");
                if (parts[(int)PART.set].sprite2D != null)
                {
                    parts[(int)PART.set].MakePixelPerfect();
                }

                break;
            case ShopManager.ITEMTYPE.couple:
                // Undoing the couple look reloads b2_set_1 and b2_hair_1 from basicImgs and
                // empties the accessory slot.
                parts[(int)PART.set].sprite2D = bundle.LoadAsset<Sprite>(basicImgs[(int)PART.set] + ".png");
                if (parts[(int)PART.set].sprite2D != null)
                {
                    parts[(int)PART.set].MakePixelPerfect();
                }

                parts[(int)PART.acc].sprite2D = null;
                parts[(int)PART.hair].sprite2D = bundle.LoadAsset<Sprite>(basicImgs[(int)PART.hair] + ".png");
                break;
        }
        
    }

    /// <summary>
    /// 顔を変える
    /// </summary>
    /// <param name="faceNum"></param>
    public override bool setFace(int faceNum)
    {
        if (base.setFace(faceNum) == false)
        {
            return false;
        }

        // Image numbers run one above faceNum, so faceNum 4 loads b2_face_5.png. If that asset is
        // missing, basicImgs face, b2_face_1, is used instead.
        int face_num_index = faceNum + 1;
        Sprite sp = bundle.LoadAsset<Sprite>("b2_face_" + face_num_index + ".png");
        if (sp == null)
        {
            sp = bundle.LoadAsset<Sprite>(basicImgs[(int)PART.face] + ".png");
        }

        parts[(int)PART.face].sprite2D = sp;
        if (parts[(int)PART.face].sprite2D != null)
        {
            parts[(int)PART.face].MakePixelPerfect();
        }

        return true;
    }

    /// <summary>
    /// 通常ポージングから立ちポーズに切り替える
    /// </summary>
    public override void SpPose()
    {
        // Every slot is appended to NmPoseTemp, nulls included, so entry i lines up with parts[i]
        // for NmPose. A sprite named in SpPoseTable is swapped for its mapped image, and any other
        // non-null sprite is hidden.
        for (int i = 0; i < parts.Length; i++)
        {
            NmPoseTemp.Add(parts[i].sprite2D);
            if (parts[i].sprite2D != null)
            {
                if (SpPoseTable.ContainsKey(parts[i].sprite2D.name))
                {
                    parts[i].sprite2D = bundle.LoadAsset<Sprite>(SpPoseTable[parts[i].sprite2D.name] + ".png");
                    parts[i].MakePixelPerfect();
                }
                else
                {
                    parts[i].sprite2D = null;
                }
            }
        }

        base.SpPose();
    }

    /// <summary>
    /// スペシャルポージングから通常ポージングに切り替える
    /// </summary>
    public override void NmPose()
    {
        // Restoring by index needs a snapshot from an earlier SpPose over the same parts. Clearing
        // the list lets the next snapshot start again at index zero.
        base.NmPose();
        for (int i = 0; i < parts.Length; i++)
        {
            parts[i].sprite2D = NmPoseTemp[i];
            parts[i].MakePixelPerfect();
        }

        NmPoseTemp.Clear();
    }

    /// <summary>
    /// 初期化処理
    /// </summary>
    public override void Init()
    {
        // The bundle fetch and map loading run only while isInit is false. The accessory reset and
        // base Init below run on every call.
        if (!isInit)
        {
            if (bundle == null)
            {
                bundle = BundleLogic.getAssetBundle(BundleName.character);
            }

            // Each parsed row's NmPose name becomes a key and its SpPose name the value, and
            // Dictionary.Add throws on a repeated NmPose name.
            Object xml = bundle.LoadAsset<Object>("SpecialPoseMap2.xml");
            List<SpPoseImgTable> spPosList = XmlParser.Read<SpPoseImgTable>(((TextAsset)xml).text, false, false, true);
            for (int i = 0; i < spPosList.Count; i++)
            {
                SpPoseTable.Add(spPosList[i].NmPose, spPosList[i].SpPose);
            }
        }

        setDefaultPart(ShopManager.ITEMTYPE.acc);
        base.Init();
    }
}
