/*
 * Loads one character prefab from the character asset bundle into one of three position anchors,
 * then forwards face and scar changes to it and plays appear or move animations on this object's
 * Animator. The public loader ignores a request matching the last index and position. Any other
 * request clears all anchors first.
 */
using UnityEngine;
using SA.Common.Pattern;

public class StoryCharacter : MonoBehaviour
{

    public const string resPath = "Character/Prefab/";

    public enum POS
    {
        LEFT = 0,
        CENTER = 1,
        RIGHT = 2
    }

    public Transform[] Positions;
    private Character character;


    private AssetBundle bundle;

    /// <summary>
    /// Start at 0 and are reset to 0 by deleteAllCharacter, so a request for index 0 at position 0
    /// does nothing until a different request is made.
    /// </summary>
    private int prevIdx = 0;
    private int prevPos = 0;

    /// <summary>
    /// 캐릭터번호
    /// -1 : magainst
    /// 0: 저네시스, 1~7: 메인캐릭터들
    /// </summary>
	public void loadCharacter (int chIdx, int position)
    {

        if (position < 0
            || position > 2)
        {
            return;
        }

        if (prevIdx != chIdx || prevPos != position)
        {
            deleteAllCharacter();
            // The public index is one above the prefab table index: 1 loads chPrefabName[0], and 0
            // becomes -1, which the range check rejects.
            loadCharacter(chIdx - 1, (POS)position);
            prevIdx = chIdx;
            prevPos = position;
        }
    }

    void Awake()
    {
        bundle = BundleManager.BundleLogic.getAssetBundle(BundleManager.BundleName.character);
    }

    private void loadCharacter(int chIdx, POS position)
    {

        if (chIdx < 0 || chIdx >= DataTable.chPrefabName.Length) return;

        // An empty name loads nothing, though the anchors were already cleared above.
        if (DataTable.chPrefabName[chIdx] != string.Empty)
        {
            int _position = (int)position;
            NGUITools.DestroyChildren(Positions[_position]);

            GameObject prefab = bundle.LoadAsset<GameObject>(DataTable.chPrefabName[chIdx] + ".prefab");
            // Deactivating the source prefab makes the instantiated copy start inactive, so its
            // scripts don't wake until it is parented and placed.
            prefab.SetActive(false);
            GameObject go = GameObject.Instantiate(prefab);

            #region 캐릭터 위치추가
            character = go.GetComponent<Character>();
            go.transform.parent = Positions[_position];
            go.transform.localScale = new Vector3(1, 1, 1);


            // Each Character carries its own offset per position, indexed 0 to 2.
            go.transform.localPosition = character.positions[_position];

            go.SetActive(true);
            #endregion
        }
    }
    #region 캐릭터 표정, 상처처리

    public void setCharacterFace(int face)
    {
        // Acts on the most recently loaded character.
        character.Init();
        character.setFace(face);
    }

    public void ScarOnCharacter(int scarType)
    {
        character.Init();
        character.Scar(scarType);
    }

    #endregion


    public void CharacterAppearAni(int position)
    {
        if (position < 0
            || position > 2)
        {
            return;
        }

        POS pos = (POS)position;

        switch (pos)
        {
            case POS.LEFT:
                GetComponent<Animator>().Play("CharacterAppearLeft");
                break;

            case POS.CENTER:
                GetComponent<Animator>().Play("CharacterAppearCenter");
                break;

            case POS.RIGHT:
                GetComponent<Animator>().Play("CharacterAppearRight");
                break;
        }
    }

    /// <summary>
    /// CENTER passes the range check but matches no case, so nothing plays for it.
    /// </summary>
    public void CharacterMoveAni(int direction)
    {
        if (direction < 0
            || direction > 2)
        {
            return;
        }

        POS pos = (POS)direction;

        switch (pos)
        {
            case POS.LEFT:
                GetComponent<Animator>().Play("CharacterMoveLeft");
                break;

            case POS.RIGHT:
                GetComponent<Animator>().Play("CharacterMoveRight");
                break;
        }
    }

    public void deleteAllCharacter()
    {

        foreach (Transform child in Positions)
        {
            if (child.childCount > 0)
            {
                NGUITools.DestroyChildren(child);
            }
        }

        prevIdx = 0;
        prevPos = 0;

    }



}
