/*
 * Plays the prologue as five animated states, one per load of this scene, each followed by a story
 * script. The static pState picks which state prefab to load. When that state ends, the matching
 * prologue_N script plays, pState advances and the Prologue scene loads again. The fifth state, or
 * the skip button, calls PrologueEnd, which marks the prologue done, resets pState and opens the
 * room.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PrologueManager : BCScene {
    public enum State{
        State_1 = 0, State_2, State_3, State_4, State_5
    }

    /// <summary>
    /// Static so the step survives scene replacement; it is the only link between successive loads
    /// of this scene.
    /// </summary>
    public static State pState;

    private readonly string prefabPath = "PrologueScene/Prefab/";
    /// <summary>
    /// Indexed by the integer value of pState, so its order must match the enum.
    /// </summary>
    private readonly string[] prefabName = { "state_1", "state_2", "state_3", "state_4", "state_5" };

    public CameraShake camera;

    public GameObject skipBtn;

    // Use this for initialization
    IEnumerator Start()
    {
        Singleton<MasterPopUpManager>.Instance.setTopUI(false, false, false, false);
        baseManager.ActiveBanner(false);

        PrologueState p = LoadState((int)pState);
        p.camera = camera;
        int stateNum = (int)pState;
        // Example: State_3 has value 2, loads prologue_3 and then sets pState to State_4.
        string xmlFileName = "prologue_" + (stateNum + 1);

        switch (pState)
        {
            case State.State_1:
            case State.State_2:
            case State.State_3:
            case State.State_4:
                p.OnEndState = delegate()
                {
                    DataTable.StoryXmlPath = TransLanguageManager.dataPath + "StoryScene/xml/Prologue/" + xmlFileName;
                    DialogueManager.ignorePopUpCheck = true;
                    DialogueManager.OnEndDialogue += delegate()
                    {
                        // stateNum is captured by the closure, so the next state is computed from
                        // the value at load time.
                        pState = (State)(stateNum + 1);
                        BCSceneManager.Instance.Action(BCSceneManager.ACTION.ACTION_REPLACE, SceneList.Prologue.ToString(), null);
                    };
                    Dictionary<string, object> pushStory = new Dictionary<string, object>() 
                    { 
                        {"title",TransLanguageManager.Instance.getTranslateText("PROLOGUE")} 
                    };
                    BCSceneManager.Instance.Action(BCSceneManager.ACTION.ACTION_REPLACE, SceneList.Story.ToString(), pushStory);
                };
                break;
            case State.State_5:
                p.OnEndState = delegate()
                {
                    DataTable.StoryXmlPath = TransLanguageManager.dataPath +"StoryScene/xml/Prologue/" + xmlFileName;
                    DialogueManager.ignorePopUpCheck = true;
                    // The last script leads to PrologueEnd instead of another Prologue load.
                    DialogueManager.OnEndDialogue += PrologueEnd;
                    Dictionary<string, object> pushStory = new Dictionary<string, object>() 
                    { 
                        {"title",TransLanguageManager.Instance.getTranslateText("PROLOGUE")} 
                    };
                    BCSceneManager.Instance.Action(BCSceneManager.ACTION.ACTION_REPLACE, SceneList.Story.ToString(), pushStory);
 
                };
                break;
        }

       
        // The state prefab was instantiated inactive, and it is activated half a second after
        // load.
        yield return new WaitForSeconds(0.5f);

        p.gameObject.SetActive(true);
    }

    /// <summary>
    /// Instantiates the state prefab from the prologue asset bundle, parents it at the origin with
    /// unit scale, and leaves it inactive for Start to reveal.
    /// </summary>
    PrologueState LoadState(int idx)
    {
        AssetBundle ab = BundleManager.BundleLogic.getAssetBundle(BundleManager.BundleName.prologue);
        PrologueState p 
            = Instantiate(ab.LoadAsset<GameObject>(prefabName[idx] + ".prefab")).GetComponent<PrologueState>();
        p.transform.parent = this.transform;
        p.transform.localPosition = new Vector3(0f, 0f, 0f);
        p.transform.localScale = new Vector3(1f, 1f, 1f);
        p.gameObject.SetActive(false);
        return p;
    }

    public void SkipBtnClick() {
        PrologueEnd();
        AudioController.Play("e_button");
    }

    /// <summary>
    /// Reached from the last state's dialogue or from the skip button. Resetting pState to State_1
    /// makes any later prologue start from the beginning.
    /// </summary>
    void PrologueEnd() {
        Singleton<DataTable>.Instance.IsNewGame = false;
        Singleton<DataTable>.Instance.IsPrologue = true;
        pState = State.State_1;
        BCSceneManager.Instance.Action(BCSceneManager.ACTION.ACTION_REPLACE, SceneList.MyRoom.ToString(),null);

        //분석 API/////////////////////////////////////////
        AnalyzeTable analyzeTable = new AnalyzeTable();
        AnalyzeTable.AnalyzeItem analyzeData = analyzeTable.getItem("PLAY_PL");
        if (analyzeData != null)
        {
            BecomeOfferwallAds.Instance.SendFirstTimeExperience(analyzeData.ItemName);
        }
        /////////////////////////////////////////////////////
       
    }
}
