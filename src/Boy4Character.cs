/*
 * Dresses and poses the b4 character by swapping sprites in the parts array, indexed by PART, with
 * images from the character asset bundle. It has separate outfit and top slots: the couple outfit
 * fills the set slot and empties top and accessory, and setDefaultPart(couple) reloads only the
 * basic outfit. setFace uses faceNum 11 and 12 to force the special pose and picks a face from the
 * outfit saved in NmPoseTemp. Any other face returns the character to the normal pose. SpPose
 * routes each mapped image into the slots whose PART name appears in that image name.
 */
using UnityEngine;
using System.Collections.Generic;
using static BundleManager;

/// <summary>
/// Boy4のキャラクタークラス
/// </summary>
public class Boy4Character : Character
{
    #region 変数

    /// <summary>ペアルックの場合に使わないパーツカラのIDを入れる</summary>
    private const string coupleLookID = "305001";

    /// <summary>リソースフォルダへのパス</summary>
    private const string resPath = "Character/b4/";

    /// <summary>setFaceで顔の画像製作に使う画像名</summary>
    private static readonly string[] basicImgs = new string[]
    {
        "b4_body_1" , "b4_face_1" , "b4_set_1" , string.Empty, string.Empty
    };

    /// <summary>アクセサリパーツを動かすときに移動させる座標</summary>
    private static readonly Vector3[] accPos = new Vector3[]
    {
        new Vector3(110f,-124f,0f), new Vector3(226f,-650f,0f)
    };

    /// <summary>SpecialPose用のテーブル</summary>
    private Dictionary<string, string> SpPoseTable = new Dictionary<string, string>();

    /// <summary>通常時のポージングの記録用</summary>
    private List<Sprite> NmPoseTemp = new List<Sprite>();

    /// <summary>
    /// Besides indexing parts and basicImgs, these names are matched as substrings of special-pose
    /// image names in SpPose, so renaming a value changes which slot receives an image.
    /// </summary>
    public enum PART
    {
        body = 0,
        face,
        set,
        top,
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
            // Unlike the other characters, the outfit sprite is null-checked before its name is
            // compared with the couple item's equipImg_m.
            case ShopManager.ITEMTYPE.acc:
                //ペアルック用アイテムならペアルック解除
                if (parts[(int)PART.set].sprite2D != null && Singleton<ShopManager>.Instance.getShopItemData[coupleLookID].equipImg_m ==
                    parts[(int)PART.set].sprite2D.name)
                {
                    setDefaultPart(ShopManager.ITEMTYPE.couple);
                }

                parts[(int)PART.acc].sprite2D = bundle.LoadAsset<Sprite>(imgName + ".png");
                if (parts[(int)PART.acc].sprite2D != null)
                {
                    parts[(int)PART.acc].MakePixelPerfect();
                }
                // The accessory is placed at the normal-pose position each time one is chosen,
                // even if no sprite loaded.
                parts[(int)PART.acc].transform.localPosition = accPos[0];
                break;
            case ShopManager.ITEMTYPE.hair:
                break;
            case ShopManager.ITEMTYPE.bottom:
                break;
            case ShopManager.ITEMTYPE.top:
                // Choosing a top also undoes the couple look before loading, because the couple
                // look hides the top.
                if (parts[(int)PART.set].sprite2D != null && Singleton<ShopManager>.Instance.getShopItemData[coupleLookID].equipImg_m ==
                    parts[(int)PART.set].sprite2D.name)
                {
                    setDefaultPart(ShopManager.ITEMTYPE.couple);
                }

                parts[(int)PART.top].sprite2D = bundle.LoadAsset<Sprite>(imgName + ".png");
                if (parts[(int)PART.top].sprite2D != null)
                {
                    parts[(int)PART.top].MakePixelPerfect();
                }
                break;
            case ShopManager.ITEMTYPE.set:
                break;
            case ShopManager.ITEMTYPE.couple:
                // Outfit items are only applied through the couple type here; the set case above
                // does nothing.
                parts[(int)PART.set].sprite2D = bundle.LoadAsset<Sprite>(imgName + ".png");
                if (parts[(int)PART.set].sprite2D != null)
                {
                    parts[(int)PART.set].MakePixelPerfect();
                }

                parts[(int)PART.top].sprite2D = null;
                parts[(int)PART.acc].sprite2D = null;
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
                parts[(int)PART.top].sprite2D = null;
                break;
            case ShopManager.ITEMTYPE.set:
                break;
            case ShopManager.ITEMTYPE.couple:
                // Restores the basic outfit b4_set_1, but leaves the top and accessory slots that
                // the couple item emptied.
                parts[(int)PART.set].sprite2D = bundle.LoadAsset<Sprite>(basicImgs[(int)PART.set] + ".png");
                if (parts[(int)PART.set].sprite2D != null)
                {
                    parts[(int)PART.set].MakePixelPerfect();
                }

                break;
        }
    }

    /// <summary>
    /// 顔を変える
    /// </summary>
    /// <param name="faceNum"></param>
    public override bool setFace(int faceNum)
    {
        // The face for faceNum 11 depends on the normal-pose outfit. b4_set_1 gives b4_face_12 and
        // b4_set_2 gives b4_face_14; for any other outfit name, the dictionary indexer throws.
        if (faceNum == 11)
        {
            if (!isSpPose)
            {
                // Checking isSpPose avoids a repeat SpPose, which would append a second snapshot
                // after the first in NmPoseTemp.
                SpPose();
            }

            Dictionary<string, string> dic = new Dictionary<string, string>();
            dic.Add("b4_set_1", "b4_face_12");
            dic.Add("b4_set_2", "b4_face_14");
            // The outfit is read from the snapshot, because SpPose has already replaced the live
            // set slot. The base setFace is never called.
            string ret = dic[NmPoseTemp[(int)PART.set].name];
            parts[(int)PART.face].sprite2D = bundle.LoadAsset<Sprite>(ret + ".png");
            if (parts[(int)PART.face].sprite2D != null)
            {
                parts[(int)PART.face].MakePixelPerfect();
            }
            // Both special faces return false after setting the face, unlike the normal path,
            // which returns true.
            return false;
        }
        else if (faceNum == 12)
        {
            if (!isSpPose)
            {
                SpPose();
            }

            Dictionary<string, string> dic = new Dictionary<string, string>();
            dic.Add("b4_set_1", "b4_face_13");
            dic.Add("b4_set_2", "b4_face_15");
            string ret = dic[NmPoseTemp[(int)PART.set].name];
            parts[(int)PART.face].sprite2D = bundle.LoadAsset<Sprite>(ret + ".png");
            if (parts[(int)PART.face].sprite2D != null)
            {
                parts[(int)PART.face].MakePixelPerfect();
            }
            return false;
        }
        else if (isSpPose)
        {
            // Any other face leaves the special pose first, which restores the saved sprites,
            // including the old face.
            NmPose();
        }

        // faceNum 5 loads b4_face_6.png. If that asset is missing, basicImgs face, b4_face_1, is
        // used instead.
        int face_num_index = faceNum + 1;
        Sprite sp = bundle.LoadAsset<Sprite>("b4_face_" + face_num_index + ".png");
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
        // Every slot is saved and emptied first, so a slot stays blank unless some mapped image is
        // routed to it below.
        for (int i = 0; i < parts.Length; i++)
        {
            NmPoseTemp.Add(parts[i].sprite2D);
            parts[i].sprite2D = null;
        }

        // Each saved sprite with a mapping is looked up. Its special image loads into every slot
        // whose PART name occurs in the image name: a name containing face fills the face slot,
        // and one containing both set and top fills both.
        for (int i = 0; i < NmPoseTemp.Count; i++)
        {
            if (NmPoseTemp[i] != null && SpPoseTable.ContainsKey(NmPoseTemp[i].name))
            {
                string spImgName = SpPoseTable[NmPoseTemp[i].name];
                for (int n = 0; n < parts.Length; n++)
                {
                    string partName = ((PART)n).ToString();

                    if (spImgName.Contains(partName))
                    {
                        parts[n].sprite2D = bundle.LoadAsset<Sprite>(spImgName + ".png");
                        parts[n].MakePixelPerfect();
                    }
                }
            }
        }

        // The accessory moves to the special-pose position before the base call.
        parts[(int)PART.acc].transform.localPosition = accPos[1];
        base.SpPose();
    }

    /// <summary>
    /// スペシャルポージングから通常ポージングに切り替える
    /// </summary>
    public override void NmPose()
    {
        // Entries are read by index from the SpPose snapshot, so one SpPose must precede each
        // NmPose. Clearing the list keeps the next snapshot aligned.
        base.NmPose();
        for (int i = 0; i < parts.Length; i++)
        {
            parts[i].sprite2D = NmPoseTemp[i];
            parts[i].MakePixelPerfect();
        }

        NmPoseTemp.Clear();

        // Returns the accessory to the normal-pose position.
        parts[(int)PART.acc].transform.localPosition = accPos[0];
    }

    /// <summary>
    /// 初期化処理
    /// </summary>
    public override void Init()
    {
        // The bundle and map load only before initialisation completes. The accessory reset and
        // base Init repeat on every call.
        if (!isInit)
        {
            if (bundle == null)
            {
                bundle = BundleLogic.getAssetBundle(BundleName.character);
            }

            // SpecialPoseMap4.xml rows map normal image names to special ones. A repeated NmPose
            // name makes Dictionary.Add throw.
            Object xml = bundle.LoadAsset<Object>("SpecialPoseMap4.xml");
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
