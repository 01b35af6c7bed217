/*
 * Runs a story scene: it feeds incoming story lines and a title into the dialogue and top bar,
 * asks for confirmation before leaving, and clears the current scene's layers whenever a scene
 * change begins while it is enabled.
 */
using UnityEngine;
using SA.Common.Pattern;
using System;

public class StoryManager : BCScene
{

    public DialogueManager dialogue;

    public void popUpCheck()
    {
        // Pops the scene only when dialogue has ended, no layer is open, and the static ignore
        // flag is off.
        if (dialogue.IsEndDialogue &&
        GetLayerCount() < 1 && !DialogueManager.ignorePopUpCheck)
        {
            BCSceneManager.Instance.Action(BCSceneManager.ACTION.ACTION_POP);
        }
    }

    public override void StartWithData(System.Collections.Generic.Dictionary<string, object> datas)
    {
        if (datas.ContainsKey("storys"))
        {
            // The value must be a string array or the cast throws.
            dialogue.EnqueueStorys((string[])datas["storys"]);
        }

        if (datas.ContainsKey("title"))
        {
            Singleton<MasterPopUpManager>.Instance.setTopUI(false, false, true, true);
            Singleton<MasterPopUpManager>.Instance.setTitleTxt(datas["title"].ToString());
        }

        if (datas.ContainsKey("delegate"))
        {

            EventDelegate.Callback showSomething = (EventDelegate.Callback)datas["delegate"];
        }
    }

    public override void EndScene()
    {
        string message = TransLanguageManager.Instance.getTranslateText("STORY_BACK_ALERT");
        string okMessage = TransLanguageManager.Instance.getTranslateText("COMMON_OK_2");
        string cancelMessage = TransLanguageManager.Instance.getTranslateText("COMMON_CANCEL_2");

        // base.EndScene runs only when OK is pressed; cancel keeps the scene.
        MasterPopUpManager.Instance.OkCancelPopOpen(message, string.Empty, okMessage, cancelMessage, base.EndScene, null);
    }

    void OnEnable()
    {
        BCSceneManager.Instance.SceneChageStart += popupClear;
    }

    // Use this for initialization
    void Start()
    {

        baseManager.ActiveBanner(true);

        AudioController.GetCategory("Music").Volume = 1f;
    }

    void OnDisable()
    {
        BCSceneManager.Instance.SceneChageStart -= popupClear;
    }

    private void popupClear(string sceneName)
    {
        // Acts on whichever scene is current when the change starts, not necessarily this one.
        BCSceneManager.SceneInfo info = BCSceneManager.Instance.CurrentScene();

        if (info.scene != null)
        {
            info.scene.GetComponent<BCScene>().ClearLayer();
        }
    }
}
