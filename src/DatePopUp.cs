/*
 * Spin-off popup variant that adds a per-character prompt line. On OK it either runs the caller's
 * OnOk callback or replaces the current scene with the Date scene at page bIdx.
 */
using UnityEngine;

public class DatePopUp : SpinOffPopUp
{
    public UILabel mentLabel;

    readonly string[] ments = { "DATE_INDUCE_MENT_1", "DATE_INDUCE_MENT_2", "DATE_INDUCE_MENT_3", "DATE_INDUCE_MENT_4", "DATE_INDUCE_MENT_5" };

    public void setDatePopUp(int boyIdx,
         EventDelegate.Callback OnOk = null, EventDelegate.Callback OnClose = null)
    {
        setSpinOffPopUp(boyIdx, OnOk, OnClose);

        // boyIdx indexes the five keys in ments, so only 0 to 4 are valid and any other value
        // throws.
        mentLabel.text = TransLanguageManager.Instance.getTranslateText(ments[boyIdx]);
    }


    public override void okBtnClick()
    {
        OnClose = null;
        if (OnOk != null)
        {
            OnOk();
        }
        else
        {
            // Without a callback, DateManager.page is set before the scene replace.
            DateManager.page = bIdx;
            BCSceneManager.Instance.Action(BCSceneManager.ACTION.ACTION_REPLACE, SceneList.Date.ToString());
        }

        if (parentScene != null)
        {
            parentScene.RemoveLayer(this);
            parentScene = null;
        }
        BCSceneManager.Instance.SceneChageEnd += CloseSceneEnd;
        AudioController.Play("e_button");
    }
}
