/*
 * Runs the screen shown when a game ends. Init hides the central panels, fills Normal-mode
 * progress and scores, and schedules InitMethod after a delay chosen by an A/B flag. InitMethod
 * reveals the panels, refreshes scores, and either offers a timed revive button backed by a
 * rewarded video or shows restart at once. Update counts down the revive timer while that button
 * is shown. Messenger listeners added along the way are tracked by flags so that HideContinueBtn
 * and Hide remove only what was added.
 */
using System.Linq;
using UnityEngine;
using UIFrame;

public class DeadUI : BaseUI
{
    #region  UI对象
    public UILabel processUILabel;
    public UISlider levelProcessUISlider;
    public UILabel level;
    public UILabel processLabel;
    public UILabel levelLabel;
    public GameObject reviveBtnGmo;
    /// <summary>
    /// Tween that Hide stops and snaps back to its from position, so it starts from the same place
    /// next time.
    /// </summary>
    public TweenPosition adsNotReadyTP;
    
    public UILabel currScoreUILabel;
    public UILabel bestScoreUILabel;
    public GameObject bestUISprite;

    public UILabel stageUILabel;
    public UISlider stageProcessSlider;

    //复活按钮
    public GameObject ContinueBtn;
    public UISlider continueTimerSlider;
    private bool isShowContinueBtn;
    /// <summary>
    /// Its fill shows the remaining revive time as a fraction, set by Update from timer /
    /// continueTime.
    /// </summary>
    public UISprite continueTimerSprite;
    //复活等待时间
    public float continueTime = 5f;
    /// <summary>
    /// Counts down from continueTime while isShowContinueBtn is true.
    /// </summary>
    private float timer;
    public GameObject centerUI;
    public GameObject restartBtn;
    public DeadUILevel deadUILevel;
    public GameObject downBg;
    /// <summary>
    /// True only while the ad-skip listener is registered, so it is removed at most once.
    /// </summary>
    private bool isAddAdsListener;

    //初始化死亡界面
    public UILabel gameUIScoreUILabel;
    public GameObject newBestObj;
    public UILabel newBestLabel1,newBestLabel2;
    public UILabel completePercentLabel;
    public TweenAlpha ta01,ta02;
    public TweenScale ts01;
    public GameObject tapToRestartLabel;
    #endregion

    public UIWidget[] fadeOutUIWidget;
    private bool isFadeOut;
    /// <summary>
    /// True from the moment the revive button is offered until ShowRestartBtn runs; it blocks
    /// ReviveAction and tells Hide whether the mask-tap listener was added.
    /// </summary>
    private bool isWaitingContinueBtn;    
    
    #region  初始化

    public override void Init()
    {
        base.Init();
        // Mask stays nearly transparent during the delay; InitMethod raises it to 1.
        bgMask.GetComponent<UISprite>().alpha = 0.01f;
        

        //新的死亡效果
        if (!ABTest.IsNewDeadEffect())
        {
            //Old
            Invoke("InitMethod", 1.5f);
        }
        else
        {
            //New
            Invoke("InitMethod", 0.4f);
        }

        // Both panels stay hidden until InitMethod turns them on after the delay.
        NGUITools.SetActive(centerUI,false);
        NGUITools.SetActive(downBg, false);

        if (GameController.CurrGameType == GameType.Normal)
        {
            level.text = "Level " + PlayerPrefsManger.CURRLEVEL;
            // Capped at 0.99 so the label never reads 100%; a process of 0.456 gives 45, since the
            // int cast truncates.
            levelProcessUISlider.value = Mathf.Min(0.99f,
                MSingleton<PlatformManager>.Instance.GetProcess);
            processUILabel.text =
                (int) (levelProcessUISlider.value*100) + "% COMPLETED";
            // Shows the higher of the saved best and the current score, so a score that beats the
            // record appears as the best at once.
            bestScoreUILabel.text = "Best:" +
                                    Mathf.Max(PlayerPrefsManger.BESTSCORE_STORY, 
                                    MSingleton<UIManager>.Instance.GetCurrScore());
            currScoreUILabel.text = "" + MSingleton<UIManager>.Instance.GetCurrScore();
            NGUITools.SetActive(bestUISprite, false);
        }

        // Copies the in-game score colour when a game score label is assigned.
        if (gameUIScoreUILabel != null)
        {
            currScoreUILabel.color = gameUIScoreUILabel.color;
        }
        NGUITools.SetActive(newBestObj, false);

        // Fade widgets start fully transparent.
        for (int i = 0; i < fadeOutUIWidget.Length; i++)
        {
            fadeOutUIWidget[i].alpha = 0;
        }
        isFadeOut = false;
    }

    private void InitMethod()
    {        
        MSingleton<AdsController>.Instance.ShowBanner();
       
        NGUITools.SetActive(downBg, true);
        bgMask.GetComponent<UISprite>().alpha = 1;
        NGUITools.SetActive(centerUI, true);
        // Endless reads its own best score; the other branch refreshes the same story values Init
        // set for Normal mode.
        if (GameController.CurrGameType == GameType.Endless)
        {
            bestScoreUILabel.text = "Best:" +
                                   Mathf.Max(PlayerPrefsManger.BESTSCORE_Endless,
                                       MSingleton<UIManager>.Instance.GetCurrScore());
        }
        else
        {
            bestScoreUILabel.text = "Best:" +
                                    Mathf.Max(PlayerPrefsManger.BESTSCORE_STORY,
                                        MSingleton<UIManager>.Instance.GetCurrScore());
            levelProcessUISlider.value = Mathf.Min(0.99f,
                MSingleton<PlatformManager>.Instance.GetProcess);
            processUILabel.text =
                (int) (levelProcessUISlider.value*100) + "% COMPLETED";
            level.text = "Level " + PlayerPrefsManger.CURRLEVEL;
        }

        currScoreUILabel.text = "" + MSingleton<UIManager>.Instance.GetCurrScore();
        // Ad-readiness analytics run only when GetIsHasSurvive is false: "All" each time, then
        // "Ready" or, when no ad is ready and there is no network, "NoNetwork".
        if (!GameController.GetIsHasSurvive())
        {
            FlurryManager.RecordFlurry(FlurryManager.Event_Ads.Ads_Reward, "All");
            if (Platform.IsVideoAdsReady())
            {
                FlurryManager.RecordFlurry(FlurryManager.Event_Ads.Ads_Reward, "Ready");
            }
            else if (!Platform.CheckNetworkAccess())
            {
                FlurryManager.RecordFlurry(FlurryManager.Event_Ads.Ads_Reward, "NoNetwork");
            }
        }
        // Revive is offered only when a video ad is ready and GetIsHasSurvive is false.
        if (Platform.IsVideoAdsReady() && !GameController.GetIsHasSurvive())
        {
            NGUITools.SetActive(ContinueBtn, true);
            isShowContinueBtn = true;
            continueTimerSprite.fillAmount = 0;
            // Timer starts full; Update shrinks it each frame.
            timer = continueTime;
            //隐藏RestartBtn
            NGUITools.SetActive(restartBtn, false);
            NGUITools.SetActive(tapToRestartLabel,false);
            isWaitingContinueBtn = true;
            // Any pending call is cancelled first so only one is scheduled; restart appears after
            // 3 seconds while the revive countdown keeps running.
            CancelInvoke("ShowRestartBtn");
            Invoke("ShowRestartBtn", 3f);
                   
            isAddAdsListener = true;
            // If the ad is skipped, HideContinueBtn removes the revive button.
            Messenger.AddListener("Messenger_AdsSkip", HideContinueBtn);
        }
        else
        {
            isWaitingContinueBtn = false;
            NGUITools.SetActive(ContinueBtn, false);
            isShowContinueBtn = false;
            //显示RestartBtn
            ShowRestartBtn();
            isAddAdsListener = false;
        }


        // Best score for the current mode, compared below with the current score.
        int bestScore = GameController.CurrGameType == GameType.Endless
            ? PlayerPrefsManger.BESTSCORE_Endless
            : PlayerPrefsManger.BESTSCORE_STORY;
        // Uses >=, so tying the saved best also counts as a new best; a best of 0 with a score of
        // 0 takes this branch.
        if (MSingleton<UIManager>.Instance.GetCurrScore() >= bestScore)
        {
            NGUITools.SetActive(bestUISprite, false);
            NGUITools.SetActive(newBestObj, true);
            Invoke("PlayNewBestTip", 0.5f);
            // The tip tweens are stopped and ts01 is shrunk to zero so nothing shows until
            // PlayNewBestTip restarts them 0.5 seconds later.
            if (ta01 != null)
            {
                ta01.enabled = false;
            }
            if (ta02 != null)
            {
                ta02.enabled = false;
            }
            if (ts01 != null)
            {
                ts01.enabled = false;
                ts01.transform.localScale = Vector3.zero;
            }
        }
        else
        {
            NGUITools.SetActive(bestScoreUILabel.gameObject, true);
            NGUITools.SetActive(newBestObj, false);
            NGUITools.SetActive(bestUISprite, true);
        }
        isFadeOut = true;
    }

    private void PlayNewBestTip()
    {
        // Each assigned tween is reset and replayed; unassigned ones are skipped.
        if (ta01 != null)
        {
            ta01.ResetToBeginning();
            ta01.Play();
        }
        if (ta02 != null)
        {
            ta02.ResetToBeginning();
            ta02.Play();
        }
        if (ts01 != null)
        {
            ts01.ResetToBeginning();
            ts01.Play();
        }
    }

    private void HideContinueBtn()
    {
        if (isAddAdsListener)
        {
            // Clearing the flag stops Hide from removing the listener a second time.
            isAddAdsListener = false;
        }
        isShowContinueBtn = false;
        NGUITools.SetActive(ContinueBtn, false);
        // The handler unregisters itself, so one skip event hides the button once.
        Messenger.RemoveListener("Messenger_AdsSkip", HideContinueBtn);
    }

    //显示RestartBtn
    private void ShowRestartBtn()
    {
        // In the tap-to-restart variant the button is hidden again and a tap on the UI mask calls
        // ClickRestartBtn instead.
        NGUITools.SetActive(restartBtn, true);
        if (ABTest.IsTapToRestart())
        {
            NGUITools.SetActive(restartBtn, false);
            NGUITools.SetActive(tapToRestartLabel, true);
            Messenger.AddListener("Messenger_ClickUIMask", ClickRestartBtn);
        }
        // From here ReviveAction is allowed and Hide knows to remove the mask listener.
        isWaitingContinueBtn = false;
    }

    private void Update()
    {
        if (isShowContinueBtn)
        {
            timer -= Time.deltaTime;
            // With continueTime 5 and timer 3, the fill is 0.6.
            continueTimerSprite.fillAmount = timer/continueTime;
            if (timer <= 0)
            {
                // On timeout only the button is hidden; the ad-skip listener stays until Hide.
                isShowContinueBtn = false;
                NGUITools.SetActive(ContinueBtn, false);
            }
        }
    }
    #endregion

    #region 隐藏

    public override void Hide()
    { 
        // Stops a pending ShowRestartBtn from running after the screen is gone.
        CancelInvoke("ShowRestartBtn");
        MSingleton<AdsController>.Instance.HideBanner();

        if (adsNotReadyTP != null)
        {
            adsNotReadyTP.enabled = false;
            adsNotReadyTP.transform.localPosition = adsNotReadyTP.from;
        }
        base.Hide();
        if (isAddAdsListener)
        {
            isAddAdsListener = false;
            Messenger.RemoveListener("Messenger_AdsSkip", HideContinueBtn);
        }
        // The mask listener exists only if ShowRestartBtn ran under tap-to-restart, which is when
        // isWaitingContinueBtn is false.
        if (ABTest.IsTapToRestart() && !isWaitingContinueBtn)
        {
            Messenger.RemoveListener("Messenger_ClickUIMask", ClickRestartBtn);
        }
    }
    #endregion

    #region 
    public void ClickReviveBtn()
    {
        MSingleton<SoundController>.Instance.PlayEffect(SoundsType.Button, false, 1);
        // Starts the rewarded video with type 0; the revive itself is broadcast by ReviveAction.
        Platform.VideoAdsType = 0;
        Platform.ShowVideoAds();

        if (GameController.CurrGameType == GameType.Normal)
        {
            // Level events are recorded only below level 100.
            if (PlayerPrefsManger.CURRLEVEL < 100)
            {
                FlurryManager.RecordFlurry(FlurryManager.Event_Level.Level_Continue, PlayerPrefsManger.CURRLEVEL.ToString());
            }
            if (GameController.IsFirstEnterGame && PlayerPrefsManger.CURRLEVEL < 100)
            {
                FlurryManager.RecordFlurry(FlurryManager.Event_Level.Level_FirstContinue, PlayerPrefsManger.CURRLEVEL.ToString());
            }
            
        }
        else
        {
            FlurryManager.RecordFlurry(FlurryManager.Event_Endless.Endless_Continue, "times");
            if (GameController.IsFirstEnterGame)
            {
                FlurryManager.RecordFlurry(FlurryManager.Event_Endless.Endless_FirstContinue, "times");
            }
        }
        FlurryManager.RecordFlurry(FlurryManager.Event_UI.Button_Clicks, "Continue");
    }

    public void ReviveAction()
    {
        // Ignored until ShowRestartBtn has run, that is during the first 3 seconds of the revive
        // offer.
        if (isWaitingContinueBtn)
        {
            return;
        }
        Messenger.Broadcast("Messenger_Revive");
    }

    public void ClickRestartBtn()
    {
        // Records how many continues this game used before the restart.
        FlurryManager.RecordFlurry(FlurryManager.Event_Continue.AGameContinueTimes, GameController.continueTimesAGame.ToString());
        
        MSingleton<SoundController>.Instance.PlayEffect(SoundsType.Button, false, 1);
        MSingleton<AdsController>.Instance.HideBanner();

        // The transition UI handles the restart that follows.
        Messenger.Broadcast("Messenger_OpenTransitionUI");


        if (GameController.CurrGameType == GameType.Normal)
        {
            if (PlayerPrefsManger.CURRLEVEL < 100)
            {
                FlurryManager.RecordFlurry(FlurryManager.Event_Level.Level_Restart, PlayerPrefsManger.CURRLEVEL.ToString());
            }
            if (GameController.IsFirstEnterGame && PlayerPrefsManger.CURRLEVEL < 100)
            {
                FlurryManager.RecordFlurry(FlurryManager.Event_Level.Level_FirstRestart, PlayerPrefsManger.CURRLEVEL.ToString());
            }
        }
        else
        {
            FlurryManager.RecordFlurry(FlurryManager.Event_Endless.Endless_Restart, "times");
            if (GameController.IsFirstEnterGame)
            {
                FlurryManager.RecordFlurry(FlurryManager.Event_Endless.Endless_FirstRestart, "times");
            }
        }
        FlurryManager.RecordFlurry(FlurryManager.Event_UI.Button_Clicks, "ReStart");
    }
    #endregion
}
