/*
 * Sets app-wide runtime settings on Awake, exposes the inspector-assigned fade and banner objects
 * through static fields, and runs a full-screen fade sprite around scene changes. Start pushes the
 * intro scene. Only after one fade duration does it hook fade-in to the scene manager's
 * change-start event and fade-out to its change-end event, so that first push gets no fade from
 * these handlers. The static helpers use the same shared fade object, so an instance's Awake must
 * run before any of them is called.
 */
using UnityEngine;
using System.Collections;
using SA.Common.Pattern;
using InAppManager;

public class baseManager : MonoBehaviour {

    public GameObject Fade;
    /// <summary>
    /// Static copy of Fade set in Awake; every static method here reads it rather than the instance
    /// field.
    /// </summary>
    public static GameObject fadeObj;
    public static float fadeDuration = 0.7f;
    public GameObject banner;
    public static GameObject bannerObj;

    private delegate IEnumerator Routine();

    void Awake()
    {
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        QualitySettings.vSyncCount = 0;
        Application.targetFrameRate = 60;
        
        fadeObj = Fade;
        bannerObj = banner;

        BCSceneManager.Instance.Exit += Exit;
        Singleton<TimeManager>.Instance.startGetServerTime();
    }

	void Start ()
    {
        MasterPopUpManager.Instance.setTopUI(false, false, false, false);
        
		BCSceneManager.Instance.Action(BCSceneManager.ACTION.ACTION_PUSH, SceneList.Intro.ToString());

        StartCoroutine(addFadeEvent());
	}

    IEnumerator addFadeEvent()
    {        
        yield return new WaitForSeconds(fadeDuration);

        BCSceneManager.Instance.SceneChageStart += OnSceneChangeStart;
        BCSceneManager.Instance.SceneChageEnd += OnSceneChangeEnd;
    }

    IEnumerator OrderRoutine(Routine routine1, Routine routine2)
    {
        // Yielding on a started coroutine waits for it to finish, so routine2 begins only after
        // routine1's full wait has elapsed.
        yield return StartCoroutine(routine1());
        StartCoroutine(routine2());
    }

    public IEnumerator fadeIn()
    {
        fadeObj.GetComponent<UISprite>().alpha = 0f;
        fadeObj.SetActive(true);
        TweenAlpha.Begin(fadeObj, fadeDuration, 1f);

        yield return new WaitForSeconds(fadeDuration);
    }

    public IEnumerator fadeOut()
    {
        fadeObj.GetComponent<UISprite>().alpha = 1f;
        TweenAlpha.Begin(fadeObj, fadeDuration, 0.001f);

        yield return new WaitForSeconds(fadeDuration);
        // Hidden only once the tween duration has passed, so the sprite stays active for the whole
        // fade.
        fadeObj.SetActive(false);
    }

    public void FadeInOut()
    {
       StartCoroutine(OrderRoutine(fadeIn, fadeOut));
    }

    public void OnSceneChangeStart(string sceneName)
    {
        // Delays the scene change by exactly the fade duration, 0.7 s by default, which matches
        // how long the fadeIn started next takes.
        BCSceneManager.Instance.sceneChageStartDelay = fadeDuration;
        StartCoroutine("fadeIn");
    }

    public void OnSceneChangeEnd(string sceneName)
    {
        StartCoroutine("fadeOut");
    }

    public void Exit()
    {
        // When the ad plugin initialized, exiting is handed to the ad library's end request
        // instead of quitting here; otherwise the app quits at once.
        if( BecomeAdPlugin.Instance.isInitSuccess)
        {
            BC21ADLib.ReqADEnd();
        }
        else
        {
            Application.Quit();
        }
    }

    #region Static API

    /// <summary>
    /// Animates alpha from 0 up to 1 over twice fadeDuration (1.4 s by default) and returns at
    /// once; the finish callback hides the sprite and then removes every finish callback on the
    /// tween, including itself.
    /// </summary>
    static public void FadeOut()
    {
        fadeObj.GetComponent<UISprite>().alpha = 0f;
        fadeObj.SetActive(true);
        TweenAlpha.Begin(fadeObj, fadeDuration*2, 1f);
        fadeObj.GetComponent<TweenAlpha>().onFinished.Add(
            new EventDelegate(() => { fadeObj.SetActive(false); fadeObj.GetComponent<TweenAlpha>().RemoveAllOnFinished(); }));
    }

    static public void FadeIn()
    {
        fadeObj.GetComponent<UISprite>().alpha = 1f;
        fadeObj.SetActive(true);
        // Same as above but alpha runs from 1 down to 0.001 before the sprite is hidden.
        TweenAlpha.Begin(fadeObj, fadeDuration*2, 0.001f);
        fadeObj.GetComponent<TweenAlpha>().onFinished.Add(
            new EventDelegate(() => { fadeObj.SetActive(false); fadeObj.GetComponent<TweenAlpha>().RemoveAllOnFinished(); }));
    }

	public void backPress(){
		BCSceneManager.Instance.Action(BCSceneManager.ACTION.ACTION_BACKKEY);
		AudioController.Play("e_button");
	}
    static public void ActiveBanner(bool active)
    {
        // Calls SetActive only when the requested state differs from the current one.
        if (bannerObj.activeSelf != active)
        {
            bannerObj.SetActive(active);
        }
    }

    #endregion
}
