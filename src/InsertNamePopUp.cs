/*
 * Asks the player for a family name and a given name and confirms them in an OK/Cancel popup. On
 * OK it saves both to DataTable and inserts the Prologue scene. The ad banner stays hidden while
 * the popup is open, including after the app regains focus.
 */
using UnityEngine;

public class InsertNamePopUp : BCLayer
{
    bool isPrologue = false;

    public void okBtnClicked(string lastName, string name)
    {
        // Only exactly empty strings are rejected; a name made only of spaces passes.
        if (lastName == string.Empty || name == string.Empty)
        {
            string text = TransLanguageManager.Instance.getTranslateText("NAME_ALERT_1");
            Singleton<MasterPopUpManager>.Instance.OkPopUpOpen(text);
        }
        else
        {

            string rootMessage = "'{0} {1}'{2}";
            // For example, "A" and "B" give "'A B'" followed by the NAME_ALERT_2 text.
            string text = string.Format(rootMessage, lastName, name, TransLanguageManager.Instance.getTranslateText("NAME_ALERT_2"));
            // "'개구리 철수' 이 맞을까?"

            string message = TransLanguageManager.Instance.getTranslateText("NAME_ALERT_3"); //"※수정 불가"
            string YesText = TransLanguageManager.Instance.getTranslateText("COMMON_OK");
            string NoText = TransLanguageManager.Instance.getTranslateText("COMMON_CANCEL");




            Singleton<MasterPopUpManager>.Instance.OkCancelPopOpen(text, message, YesText, NoText, delegate ()
            {
                submit(lastName, name);
            }, null, false, false);
        }

        AudioController.Play("e_button");
    }

    void submit(string lastName, string name)
    {
        Singleton<DataTable>.Instance.LastName = lastName;
        Singleton<DataTable>.Instance.UserName = name;

        BCSceneManager.Instance.Action(BCSceneManager.ACTION.ACTION_INSERT, SceneList.Main.ToString(), SceneList.Prologue.ToString());
        // Set before EndLayer so the banner is not shown again when moving into the prologue; any
        // other close shows it again.
        isPrologue = true;
        EndLayer();
    }

    

    public override void EndLayer()
    {
        base.EndLayer();
        if (!isPrologue)
        {
            baseManager.ActiveBanner(true);
        }
        // There is no close animation here; the object is destroyed right after base teardown.
        Destroy(gameObject);
    }


    public override void StartLayer()
    {
        base.StartLayer();
        baseManager.ActiveBanner(false);
        gameObject.SetActive(true);
    }


    void OnApplicationFocus(bool hasFocus)
    {
        if (hasFocus)
        {
            baseManager.ActiveBanner(false);
        }
    }
}
