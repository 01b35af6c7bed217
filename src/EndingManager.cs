/*
 * Shows the ending choice screen. Buttons are shown according to like points, and a confirmed
 * choice records the ending state and index before handing the ending to EndingLogicManager.
 */
using UnityEngine;
using System.Collections.Generic;

public class EndingManager : BCScene
{
    public List<UIButton> endingBtns;
    
    private EndingLogicManager EndingProcess = new EndingLogicManager();

    private readonly string[] alertMessage =
    {   "ENDING_SELECT_ALERT_1", "ENDING_SELECT_ALERT_2", "ENDING_SELECT_ALERT_3",
        "ENDING_SELECT_ALERT_4", "ENDING_SELECT_ALERT_5", "ENDING_SELECT_ALERT_NORMAL"};

    void setEndingPage()
    {
        //Like Point에 따라서 버튼 on/off
        for (int i = 0; i < DataTable.EndingConditionP.Length; i++)
        {
            // Button i is visible only when partner i's like points reach threshold i; equal
            // points are enough.
            endingBtns[i].gameObject.SetActive((Singleton<DataTable>.Instance.LikePoint[i] >= DataTable.EndingConditionP[i]));
        }

        for (int i = 0; i < endingBtns.Count; i++)
        {
            // The button itself is the delegate's parameter, so one handler serves every button
            // and finds its index from it.
            EventDelegate clickDelegate = new EventDelegate(this, "EndingBtnClick");
            clickDelegate.parameters[0] = new EventDelegate.Parameter();
            clickDelegate.parameters[0].obj = endingBtns[i];
            clickDelegate.parameters[0].expectedType = typeof(UIButton);
            endingBtns[i].onClick.Add(clickDelegate);
        }
    }

    public void EndingBtnClick(UIButton from)
    {
        // The button's position in endingBtns selects both the alert text and the ending. The list
        // order must therefore match alertMessage and EndingLogicManager's tables.
        int idx = endingBtns.IndexOf(from);

        string alertString = TransLanguageManager.Instance.getTranslateText(alertMessage[idx]);

        Singleton<MasterPopUpManager>.Instance.EndingSelectPopUpOpen(alertString, idx, delegate
        {    
            Singleton<DataTable>.Instance.EndingState = MyRoomManager.EndingState.Result;
            // Set before LoadEnding because BoyEnd reads EndingSelect to build the title.
            Singleton<DataTable>.Instance.EndingSelect = idx;
            EndingProcess.LoadEnding(idx);
        });

        AudioController.Play("e_button");
    }

    // Use this for initialization
    //Select Ending : 컷신 , 엔딩 로직 및 데이터는 Logic Manager 에게 맡긴다. 
    void Awake()
    {
        // Handlers are added in Awake, once for each instance of this scene.
        setEndingPage();
    }

    void Start()
    {
        Singleton<MasterPopUpManager>.Instance.setTopUI(false, false, true, true);

        string title = TransLanguageManager.Instance.getTranslateText("SELECT_ENDING");
        Singleton<MasterPopUpManager>.Instance.setTitleTxt(title);

        baseManager.ActiveBanner(true);
    }
}
