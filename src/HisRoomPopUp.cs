/*
 * Chooser for entering a character's room. Each label is filled from the BOY-ROOM text with that
 * character's name. A click stores the index in DataTable.hisRoomBoyIdx, pushes the HisRoom scene
 * and starts the close animation.
 */
using UnityEngine;

public class HisRoomPopUp : BCLayer
{
    
    public UILabel[] itemName;


    public void EnterBtnClick(int boyIdx)
    {
        DataTable.hisRoomBoyIdx = boyIdx;

        

        BCSceneManager.Instance.Action(BCSceneManager.ACTION.ACTION_PUSH, SceneList.HisRoom.ToString());
        EndLayer();
    }

    public override void StartLayer()
    {
        base.StartLayer();

        string LayerText = TransLanguageManager.Instance.getTranslateText("BOY-ROOM");

        for (int i = 0; i < itemName.Length; ++i)
        {
            // BoyFriendlyNamesKey is indexed in step with itemName, so it needs at least as many
            // keys as there are labels.
            itemName[i].text = string.Format(LayerText, TransLanguageManager.Instance.getTranslateText(TranslateKey.BoyFriendlyNamesKey[i]));
        }
    }

    private void Close()
    {
        base.EndLayer();

        Destroy(gameObject);
    }

    public override void EndLayer()
    {
        GetComponent<Animator>().Play("Close");
        AudioController.Play("e_button");
    }

    public void OnCloseAniEnd()
    {
        Close();
    }
}
