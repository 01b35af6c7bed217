/*
 * Dresses and poses the b3 character by swapping sprites in the parts array, indexed by PART, with
 * images from the character asset bundle. Watch accessories have two images, one for the basic
 * outfit b3_set_1 and one for any other outfit. setPartByItem and setDefaultPart both switch to
 * the matching watch image when the outfit changes, and the watch is placed at watchPos[0]. SpPose
 * snapshots slots into NmPoseTemp, swaps in images mapped by SpPoseTable and moves the accessory
 * to watchPos[1]; NmPose restores the snapshot and moves it back.
 */
using UnityEngine;
using System.Collections.Generic;
using static BundleManager;

/// <summary>
/// Boy3のキャラクタークラス
/// </summary>
public class Boy3Character : Character
{
    #region 変数

    /// <summary>ペアルックの場合に使わないパーツカラのIDを入れる</summary>
    private const string coupleLookID = "304001";

    /// <summary>リソースフォルダへのパス</summary>
    private const string resPath = "Character/b3/";

    /// <summary>setFaceで顔の画像製作に使う画像名</summary>
    private static readonly string[] basicImgs = new string[4]
    {
        "b3_body_1" , "b3_face_1" , "b3_set_1" , string.Empty
    };

    /// <summary>時計に関わるパーツ</summary>
    private static readonly List<string> watchImgs = new List<string>()
    {
        "b3_acc_1","b3_acc_2","b3_acc_3"
    };

    /// <summary>時計を付けようとしたとき、トップスが変わった時の位置情報</summary>
    private static readonly Vector3[] watchPos = new Vector3[2]
    {
        new Vector3(53f,-485f,0f),new Vector3(343f,-765f,0f)
    };

    /// <summary>SpecialPose用のテーブル</summary>
    private Dictionary<string, string> SpPoseTable = new Dictionary<string, string>();

    /// <summary>通常時のポージングの記録用</summary>
    private List<Sprite> NmPoseTemp = new List<Sprite>();

    /// <summary>
    /// These values index parts and basicImgs. There is no hair slot, so hair items change nothing
    /// here.
    /// </summary>
    public enum PART
    {
        body = 0,
        face,
        set,
        acc,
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
            // The couple look is undone first, because that reset can rewrite the accessory slot
            // that this case then sets.
            case ShopManager.ITEMTYPE.acc:
                //ペアルック用アイテムならペアルック解除
                if (Singleton<ShopManager>.Instance.getShopItemData[coupleLookID].equipImg_m ==
                    parts[(int)PART.set].sprite2D.name)
                {
                    setDefaultPart(ShopManager.ITEMTYPE.couple);
                }
                // Any of the three watch names is replaced by the image that fits the current
                // outfit. For example, picking b3_acc_3 while wearing b3_set_2 loads b3_acc_2.png,
                // and with b3_set_1 it loads b3_acc_1.png.
                if(watchImgs.Contains(imgName))
                {
                    if(parts[(int)PART.set].sprite2D.name == basicImgs[(int)PART.set])
                    {
                        parts[(int)PART.acc].sprite2D = bundle.LoadAsset<Sprite>(watchImgs[0] + ".png");
                    }
                    else
                    {
                        parts[(int)PART.acc].sprite2D = bundle.LoadAsset<Sprite>(watchImgs[1] + ".png");
                    }

                    // Watches are always placed at watchPos[0]; other accessories keep their
                    // current position.
                    parts[(int)PART.acc].transform.localPosition = watchPos[0];
                }
                else
                {
                    parts[(int)PART.acc].sprite2D = bundle.LoadAsset<Sprite>(imgName + ".png");
                }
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
                //ペアルック用アイテムならペアルック解除
                if (Singleton<ShopManager>.Instance.getShopItemData[coupleLookID].equipImg_m ==
                    parts[(int)PART.set].sprite2D.name)
                {
                    setDefaultPart(ShopManager.ITEMTYPE.couple);
                }
                // A worn watch is re-picked against the incoming imgName, not the current outfit,
                // so it matches the outfit about to be loaded below.
                if(parts[(int)PART.acc].sprite2D != null &&  watchImgs.Contains(parts[(int)PART.acc].sprite2D.name))
                {
                    if (imgName == basicImgs[(int)PART.set])
                    {
                        parts[(int)PART.acc].sprite2D = bundle.LoadAsset<Sprite>(watchImgs[0] + ".png");
                    }
                    else
                    {
                        parts[(int)PART.acc].sprite2D = bundle.LoadAsset<Sprite>(watchImgs[1] + ".png");
                    }

                    parts[(int)PART.acc].MakePixelPerfect();
                    parts[(int)PART.acc].transform.localPosition = watchPos[0];
                }
                parts[(int)PART.set].sprite2D = bundle.LoadAsset<Sprite>(imgName + ".png");
                if (parts[(int)PART.set].sprite2D != null)
                {
                    parts[(int)PART.set].MakePixelPerfect();
                }

                break;
            case ShopManager.ITEMTYPE.couple:
                // A couple outfit empties the accessory slot, which also removes any watch.
                parts[(int)PART.set].sprite2D = bundle.LoadAsset<Sprite>(imgName + ".png");
                if (parts[(int)PART.set].sprite2D != null)
                {
                    parts[(int)PART.set].MakePixelPerfect();
                }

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
        switch(part)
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
            // Resetting either the outfit or the couple look restores b3_set_1. Because that is
            // the basic outfit, a worn watch switches to watchImgs[0].
            case ShopManager.ITEMTYPE.couple:
                parts[(int)PART.set].sprite2D = bundle.LoadAsset<Sprite>(basicImgs[(int)PART.set] + ".png");
                if(parts[(int)PART.set].sprite2D != null)
                {
                    parts[(int)PART.set].MakePixelPerfect();
                }
                if (parts[(int)PART.acc].sprite2D != null && watchImgs.Contains(parts[(int)PART.acc].sprite2D.name))
                {
                    parts[(int)PART.acc].sprite2D = bundle.LoadAsset<Sprite>(watchImgs[0] + ".png");
                    parts[(int)PART.acc].MakePixelPerfect();
                    parts[(int)PART.acc].transform.localPosition = watchPos[0];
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
        if (base.setFace(faceNum) == false)
        {
            return false;
        }

        // faceNum 2 loads b3_face_3.png. If that asset is missing, basicImgs face, b3_face_1, is
        // used instead.
        int face_num_index = faceNum + 1;
        Sprite sp = bundle.LoadAsset<Sprite>("b3_face_" + face_num_index + ".png");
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
        // Nulls are stored too, so NmPoseTemp[i] always corresponds to parts[i]. Sprites with no
        // entry in SpPoseTable are hidden for the special pose.
        for(int i = 0;i < parts.Length;i++)
        {
            NmPoseTemp.Add(parts[i].sprite2D);
            if(parts[i].sprite2D != null)
            {
                if(SpPoseTable.ContainsKey(parts[i].sprite2D.name))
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

        // The accessory moves to the special-pose position whether or not it holds a sprite.
        parts[(int)PART.acc].transform.localPosition = watchPos[1];
        base.SpPose();
    }

    /// <summary>
    /// スペシャルポージングから通常ポージングに切り替える
    /// </summary>
    public override void NmPose()
    {
        // Needs the snapshot from an earlier SpPose, read by index. Clearing it afterwards keeps
        // the next SpPose snapshot aligned from index zero.
        base.NmPose();
        for(int i = 0;i < parts.Length;i++)
        {
            parts[i].sprite2D = NmPoseTemp[i];
            parts[i].MakePixelPerfect();
        }

        NmPoseTemp.Clear();

        // Returns the accessory to the normal-pose position that setPartByItem and setDefaultPart
        // also use.
        parts[(int)PART.acc].transform.localPosition = watchPos[0];
    }

    /// <summary>
    /// 初期化処理
    /// </summary>
    public override void Init()
    {
        // The map is read only before initialisation completes. The accessory reset and base Init
        // run on every call.
        if (!isInit)
        {
            if (bundle == null)
            {
                bundle = BundleLogic.getAssetBundle(BundleName.character);
            }

            // Rows map a normal image name to a special-pose image name. A repeated NmPose name
            // makes Dictionary.Add throw.
            Object xml = bundle.LoadAsset<Object>("SpecialPoseMap3.xml");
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
