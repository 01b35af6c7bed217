/*
 * Base popup for one-time gold events tied to social actions. It tracks six slots that share one
 * index across the Btns, Golds and Completes arrays and DataTable's IsCompleteEvent. The follow
 * and subscribe buttons (slots 2 to 5) pay 60 gold and record completion immediately, then open an
 * external page; the slot is shown as done when the app returns to the foreground. Twitter sharing
 * logs in first and re-runs the share after a successful login, and each successful post pays slot
 * 1. Start hides slots that are already marked complete.
 */
using UnityEngine;
using System.Collections;
using SA.Common.Pattern;

public class GoldEventPopUp : BCLayer {


    public static readonly string TWITTER_CONSUMER_KEY = "YOUR_TWITTER_CONSUMER_KEY";
    public static readonly string TWITTER_CONSUMER_SECRET = "YOUR_TWITTER_CONSUMER_SECRET";
    public static readonly string Shared_URL = "https://www.taptap.com/app/64303/review";
    public static readonly string FaceBook_Icon_URL = "https://new.becomead.com/becomead/ImgServer/ImgServer1/thumbnail/2016-03-24/150-jpg2OmZtX.jpg";
    /// <summary>
    /// Sets the size of LockBtns and the number of slots Start checks. Btns, Golds, Completes and
    /// IsCompleteEvent need at least this many entries.
    /// </summary>
    public static readonly int EventCount = 6;

    /// <summary>
    /// Set by every share and follow action and protected so subclasses can read it, as
    /// GoldChargePopUp does when closing.
    /// </summary>
    protected bool isSomeEvent = false;
    /// <summary>
    /// Static, so a successful Twitter login is remembered by later popups in the same run.
    /// </summary>
    public static bool IsTwitterAuthenticated = false;

    public UIButton[] Btns;
    public GameObject[] Golds;
    public GameObject[] Completes;


    public TransImageNGUI TLImage;


    /// <summary>
    /// Per-instance guard against paying a slot twice before the resume handler clears it. It is
    /// not saved.
    /// </summary>
    bool[] LockBtns = new bool[EventCount];
    /// <summary>
    /// Slot waiting for the app to resume, or -1 when no slot is waiting.
    /// </summary>
    int eventNumber = -1;

    protected virtual void Start()
    {
        // Events completed earlier stay shown as done, so each pays once.
        for (int i = 0; i < EventCount; i++)
        {
            if (Singleton<DataTable>.Instance.IsCompleteEvent[i]) CompleteEvent(i);
        }
    }

    protected virtual void OnEnable()
    {
        // Twitter events are subscribed only while the popup is enabled, and OnDisable checks the
        // instance for null before removing them.
        SPTwitter.Instance.OnTwitterInitedAction += OnTwitterInit;
        SPTwitter.Instance.OnAuthCompleteAction += OnTwitterAuth;
        SPTwitter.Instance.OnPostingCompleteAction += OnTwitterPost;
    }

    protected virtual void OnDisable()
    {
        if (SPTwitter.Instance != null)
        {
            SPTwitter.Instance.OnTwitterInitedAction -= OnTwitterInit;
            SPTwitter.Instance.OnAuthCompleteAction -= OnTwitterAuth;
            SPTwitter.Instance.OnPostingCompleteAction -= OnTwitterPost;
        }
    }
    /// <summary>
    /// SNS 페이스북연결
    /// </summary>
    public void ShareFaceBook()
    {
        isSomeEvent = true;
        AudioController.Play("e_button");
        shareFb();
    }

    void shareFb()
    {
    }

    /// <summary>
    /// SNS 트위트 연결
    /// </summary>
    public void ShareTiwtter()
    {
        isSomeEvent = true;
        AudioController.Play("e_button");

        shareTwitter();
    }

    void shareTwitter()
    {
        // The message is the translated SHARE-MENT_3 text with Shared_URL inserted at {0}.
        Sprite tlSprite = TLImage.getSprite();
        TwitterSendImage(string.Format(TransLanguageManager.Instance.getTranslateText("SHARE-MENT_3"), Shared_URL), tlSprite);
    }
    
    /// <summary>
    /// SNS 트위트 팔로우
    /// </summary>
    public void FollowTiwtter()
    {
        isSomeEvent = true;
        eventNumber = 2;
        // eventNumber is set even when the slot is locked. Gold is paid and IsCompleteEvent set
        // before the page opens, so the reward does not depend on what the player does outside the
        // app; slots 3 to 5 below follow the same steps.
        if (!LockBtns[eventNumber])
        {
            LockBtns[eventNumber] = true;
            GoldManager.gainGold(60);

            Singleton<DataTable>.Instance.IsCompleteEvent[2] = true;
            AudioController.Play("e_button");
            Application.OpenURL("https://twitter.example/studiolife");
        }
    }

    /// <summary>
    /// KakaoTalk Plus friend
    /// </summary>
    public void AddYellowIDKakao()
    {
        isSomeEvent = true;
        eventNumber = 3;
        if (!LockBtns[eventNumber])
        {
            LockBtns[eventNumber] = true;
            GoldManager.gainGold(60);

            Singleton<DataTable>.Instance.IsCompleteEvent[3] = true;
            AudioController.Play("e_button");
            Application.OpenURL("http://goto.kakao.example/@studio");
        }
    }

    public void SubscribeFaceBook()
    {
        isSomeEvent = true;
        eventNumber = 4;
        if (!LockBtns[eventNumber])
        {
            LockBtns[eventNumber] = true;
            GoldManager.gainGold(60);

            Singleton<DataTable>.Instance.IsCompleteEvent[4] = true;
            AudioController.Play("e_button");
            Application.OpenURL("https://www.facebook.example/studiogame");
        }
    }
    /// <summary>
    /// KaKaoStory 구독
    /// </summary>
    public void SubscribeKakaoStory()
    {
        isSomeEvent = true;
        eventNumber = 5;
        if (!LockBtns[eventNumber])
        {
            LockBtns[eventNumber] = true;
            GoldManager.gainGold(60);

            Singleton<DataTable>.Instance.IsCompleteEvent[5] = true;
            AudioController.Play("e_button");
            Application.OpenURL("https://story.kakao.example/ch/studiogame");
        }
    }

    void CompleteEvent(int idx)
    {
        // idx must be below the length of all three arrays. The button and gold icon are hidden,
        // and the completion marker is shown.
        Btns[idx].gameObject.SetActive(false);
        Golds[idx].SetActive(false);
        Completes[idx].SetActive(true);
    }

    #region OnEventFunction

    void OnApplicationPause(bool pause)
    {
        if (pause)
        {
        }
        else
        {
            // Runs only on resume. The index is copied and eventNumber cleared first, so a later
            // resume cannot complete the slot again. The gold was already paid on click, so the
            // "+60" notice only reports it. LockBtns is released because the button is now hidden.
            if (eventNumber > -1)
            {
                int tempIdx = eventNumber;
                eventNumber = -1;
                CompleteEvent(tempIdx);
                LockBtns[tempIdx] = false;
            
                Singleton<MasterPopUpManager>.Instance.NoticePopUpOpen("+60 "+TransLanguageManager.Instance.getTranslateText("GOLD"));
            }
        }
    }
    
    void OnTwitterInit(TWResult res)
    {
        if (res.IsSucceeded)
        {

        }
    }

    void OnTwitterAuth(TWResult res)
    {
        if (res.IsSucceeded)
        {
            // The flag is set before shareTwitter re-runs, so the retry posts instead of asking
            // for login again.
            IsTwitterAuthenticated = true;
            
            shareTwitter();
        }
    }

    void OnTwitterPost(TWResult res)
    {
        if (res.IsSucceeded)
        {
            // A successful post pays 60 gold, marks slot 1 complete and updates its UI.
            GoldManager.gainGold(60);

            Singleton<DataTable>.Instance.IsCompleteEvent[1] = true;
            CompleteEvent(1);
            Singleton<MasterPopUpManager>.Instance.NoticePopUpOpen("+60 " + TransLanguageManager.Instance.getTranslateText("GOLD"));
        }
    }

    void TwitterTextSend(string message)
    {

        if (IsTwitterAuthenticated == false)
        {
            SPTwitter.Instance.AuthenticateUser();
        }
        else
        {
            SPTwitter.Instance.Post(message);
        }
    }

    IEnumerator TwitterScreenShotSend(string message)
    {
        if (IsTwitterAuthenticated == false)
        {
            SPTwitter.Instance.AuthenticateUser();
        }
        else
        {
            yield return new WaitForEndOfFrame(); // It's a good idea to put this in a coroutine as we'll be possibly waiting for several frames for all the UI to draw.

            int width = Screen.width;
            int height = Screen.height;
            Texture2D tex = new Texture2D(width, height, TextureFormat.RGB24, false);
            // Read screen contents into the texture
            tex.ReadPixels(new Rect(0, 0, width, height), 0, 0);
            tex.Apply();

            //from image
            SPTwitter.Instance.Post(message, tex);
        }
    }
    void TwitterSendImage(string message, Sprite image)
    {
        // When not logged in, this only starts login and posts nothing; the post happens when
        // OnTwitterAuth calls shareTwitter again after a successful login.
        if (IsTwitterAuthenticated == false)
        {
            SPTwitter.Instance.AuthenticateUser();
        }
        else
        {
            Texture2D tex = image.texture;
            tex.Apply();

            //from image
            SPTwitter.Instance.Post(message, tex);
        }
    }

    void FacebookTextSend(string link, string linkName, string linkCaption, string linkDescription, string picture)
    {
    }

    void OnFacebookInit()
    {

    }
    #endregion

}
