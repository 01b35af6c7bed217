/*
 * Runs an ending story. It sets the story XML path and title, opens the story scene and queues
 * what happens when the dialogue ends. The string tables are parallel by ending index: the last
 * entry of each is the normal ending and the earlier entries are partner endings. A partner ending
 * played outside the album, once its illustration closes outside the record scene, grants an item,
 * marks the proposal and completion, and resets play data through clearData.
 */
using System.Collections.Generic;
using UnityEngine;

public class EndingLogicManager
{
    public readonly string CommonEndingPath = "StoryScene/xml/Ending/";
    public readonly string[] EndingIntroXml = 
    { "ending_choice_jihyunho", "ending_choice_kangahun", "ending_choice_seojuho",
        "ending_choice_choiseunghyun", "ending_choice_jungjisung", "normalending_choice" };
    /// <summary>
    /// With six entries, indices 0 to 4 are partner endings and index 5 is the normal ending.
    /// </summary>
    public readonly string[] EndingXml =
    { "happyending_jihyunho", "happyending_kangahun", "happyending_seojuho", 
        "happyending_choiseunghyun", "happyending_jungjisung", "normalending" };
    public readonly string[] EndingIllust =
    { "illust_2", "illust_4", "illust_6", "illust_8", "illust_10", "illust_11"};

    /// <summary>
    /// Indices below the last go to BoyEnd and the last goes to NormalEnd. An index above the last
    /// does nothing.
    /// </summary>
    public void LoadEnding(int eIdx , bool isAlbum = false)
    {
        if (eIdx < EndingXml.Length - 1) //Boy Ending Case
        {
            BoyEnd(eIdx, isAlbum);
        }
        else if (eIdx == EndingXml.Length - 1) //Normal Ending Case
        {
            NormalEnd();
        }
    }

    //Normal Ending Case
    private void NormalEnd()
    {
        // The normal ending always resets play data once its illustration closes, and inserts the
        // story above the main scene.
        DataTable.StoryXmlPath = TransLanguageManager.dataPath + CommonEndingPath + EndingXml[EndingXml.Length - 1];

        DialogueManager.OnEndDialogue += delegate
        {
            Singleton<MasterPopUpManager>.Instance.IllustBtnPopUpOpen(EndingIllust[EndingIllust.Length-1], delegate { clearData(); });
        };

        string title = TransLanguageManager.Instance.getTranslateText("ENDING_NORMAL-END");

        Dictionary<string, object> dic = new Dictionary<string, object>();
        dic.Add("title", title);
        BCSceneManager.Instance.Action(BCSceneManager.ACTION.ACTION_INSERT, SceneList.Main.ToString(), SceneList.Story.ToString(), dic);
    }

    //BoyEnd Case
    private void BoyEnd( int idx , bool isAlbum = false )
    {
        // Column 2 of AlbumUnLock marks this partner's ending as completed. Until it is set,
        // dialogue popups are suppressed through ignorePopUpCheck and the spin-off popup is
        // offered at the end.
        bool isCompleteEnding = Singleton<DataTable>.Instance.AlbumUnLock[idx, 2];

        DataTable.StoryXmlPath = TransLanguageManager.dataPath + CommonEndingPath + EndingXml[idx];

        if (!isCompleteEnding)
        {
            DialogueManager.ignorePopUpCheck = true;
        }

        string title = TransLanguageManager.Instance.getTranslateText("ENDING_HAPPY-END");
        // The name key comes from EndingSelect, not idx, so EndingSelect must be set before this
        // runs, as EndingBtnClick does.
        string boyName = TransLanguageManager.Instance.getTranslateText(TranslateKey.BoyFriendlyNamesKey[Singleton<DataTable>.Instance.EndingSelect]);
        string boyTitle = string.Format(title, boyName);

        Dictionary<string, object> dic = new Dictionary<string, object>();
        dic.Add("title", boyTitle);

        // Album replays push the story and only show the illustration, leaving progress and stored
        // flags unchanged.
        if ( isAlbum )
        {
            DialogueManager.OnEndDialogue += delegate
            {
                Singleton<MasterPopUpManager>.Instance.IllustBtnPopUpOpen(EndingIllust[idx]);
            };

            BCSceneManager.Instance.Action(BCSceneManager.ACTION.ACTION_PUSH, SceneList.Story.ToString(), dic);
        }
        else
        {
            DialogueManager.OnEndDialogue += delegate
            {
                // The proposal popup keeps appearing until IsPropose is set in the illustration
                // callback below.
                if (!Singleton<DataTable>.Instance.IsPropose[idx])
                {
                    Singleton<MasterPopUpManager>.Instance.ProposePopUpOpen(idx);
                }
                Singleton<MasterPopUpManager>.Instance.IllustBtnPopUpOpen(EndingIllust[idx], delegate
                {
                    if (BCSceneManager.Instance.CurrentScene().name != SceneList.Record.ToString())
                    { 
                        HisRoomManager.HisRoomLogic boyHisRoomLogic = new HisRoomManager.HisRoomLogic(idx);
                        // Adds the item in column 1 of this partner's row to the owned list.
                        // AlbumUnLock is set after clearData, so the next play of this ending
                        // counts as complete.
                        Singleton<DataTable>.Instance.ItemBuyList.addItem(boyHisRoomLogic.boyItemIDs[idx, 1]);
                        Singleton<DataTable>.Instance.IsPropose[idx] = true;
                        this.clearData();
                        Singleton<DataTable>.Instance.AlbumUnLock[idx, 2] = true;
                    }
                });

                if (!isCompleteEnding)
                {
                    Singleton<MasterPopUpManager>.Instance.SpinOffPopUpOpen( idx,
                        delegate { BCSceneManager.Instance.Action(BCSceneManager.ACTION.ACTION_INSERT, SceneList.Main.ToString(), SceneList.HisRoom.ToString(), null); },
                        delegate { BCSceneManager.Instance.Action(BCSceneManager.ACTION.ACTION_POPFORNAME, SceneList.Main.ToString(), null); } );
                }
            };

            BCSceneManager.Instance.Action(BCSceneManager.ACTION.ACTION_INSERT, SceneList.Main.ToString(), SceneList.Story.ToString(), dic);
        }
    }

    // Common Function //
    void clearData()
    {
        Singleton<DataTable>.Instance.IsNewGame = true;
        Singleton<DataTable>.Instance.LastName = string.Empty;
        Singleton<DataTable>.Instance.UserName = string.Empty;

        Singleton<DataTable>.Instance.LikePoint.delete();
        Singleton<DataTable>.Instance.RestoreList.delete();
        Singleton<DataTable>.Instance.RoomState = MyRoomManager.RoomState.Normal;
        Singleton<DataTable>.Instance.Episode = 1;
        Singleton<DataTable>.Instance.Competition = 0;
        Singleton<DataTable>.Instance.CompResult = 0;
        Singleton<DataTable>.Instance.EndingState = MyRoomManager.EndingState.Before;

        Singleton<DataTable>.Instance.IsDateLikeCheck.delete();
        Singleton<DataTable>.Instance.IsHasEnding = true;

        AnalyzeTable analyzeTable = new AnalyzeTable();
        AnalyzeTable.AnalyzeItem analyzeData = analyzeTable.getItem("PLAY_END");
        if (analyzeData != null)
        {
            BecomeOfferwallAds.Instance.SendFirstTimeExperience(analyzeData.ItemName);
        }
    }
}
