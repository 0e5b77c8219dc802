/*
 * Runs the in-game HUD: score, level progress bar, best-score tracking and the pre-game buttons.
 * Init subscribes to Messenger events for platform passes, failure, tips, music and cylinder
 * turns, which Hide unsubscribes. The isPassUI flag, set before Init, picks between a fresh start
 * that resets score and counters and a continuing run that keeps them; Init clears it afterwards.
 * Platform passes share the index counter, so score is awarded once every (trigger count + 1)
 * passes. Fail snapshots score and continue count so that ReviveInit can restore them.
 */
using UnityEngine;
using System.Collections;
using UIFrame;

public class GameUI : BaseUI
{
    public enum MotivateTipType
    {
        Double = 2,
        Triple = 3,
        Wonderful = 4,
        Unbelievable = 5,
        Rampage = 6,
        Unstoppable = 7,
        Stunned = 8,
        GodLike = 9,
        HolyShit = 10,
    }
    public UILabel level;
    public UILabel testTypeAorB;
    public GameObject levelDataObj;
    //进程条相关
    public UISprite processSlider;
    public UISprite processSlider00;
    public UISlider precessUISlider;
    public Transform processIcon;
    public UILabel currLevelLabel;
    public UILabel nextLevelLabel;

    public GameObject bestScoreTittle;
    public GameObject currScoreTittle;

    public GameObject soundHoldBtn;
    public GameObject noAdsBtn;
    public GameObject ballBtn;

    public Transform topUITrans;

    public GameObject changeTypeBtn;

    #region  分数
    /// <summary>
    /// Static, so the score is shared by all instances and survives between Init calls.
    /// </summary>
    private static int currScore;
    public int CurrScore
    {
        get
        {
            return currScore;
        }
        set
        {
            currScore = value;
            // The display is pushed only while the best-score title is hidden, that is during
            // play; before the first pass the best score stays on screen.
            if (!bestScoreTittle.activeSelf)
            {
                scoreCon.ShowScore(currScore);
            }  
        }
    }
    /// <summary>
    /// Static flag set by ClickGameUIBtn and cleared by ReleaseGameUIBtn; TurnCylinder does nothing
    /// while it is true.
    /// </summary>
    private static bool isPressGameUIBtn = false;

    //是否按下UI按钮
    public static bool IsPressGameUIBtn
    {
        get { return isPressGameUIBtn; }
    }
    #endregion

    #region  分数
    public ScoreCon scoreCon;
    /// <summary>
    /// Written by Fail, then restored and cleared by ReviveInit.
    /// </summary>
    private int scoreBeforeDead;
    #endregion

    //是否是过关界面
    private bool isPassUI;
    public bool IsPassUI
    {
        // Must be set before Init to take the continuing-run branch; Init resets it to false.
        set { isPassUI = value; }
    }

    public UISprite soundBtn;
    public ComboTipCon comboTipCon;

    //滑动手指引导UI
    public GameObject slideGuide;
    /// <summary>
    /// True while the slide guide may be shown; the first pass clears it, and Freeze and UnFreeze
    /// then leave the guide alone.
    /// </summary>
    private bool isDisplaySliderGuide;

    public GameObject normalTip;
    public GameObject endlessTip;


    public override void Init()
    {
        // Restarts the cadence at which passes award score.
        index = 0;
        base.Init();


        Messenger.AddListener<int>("Messenger_PassPlatform", Pass);
        Messenger.AddListener<int, bool>("Messenger_PassPlatform_Shock", PassPlatform_Shock);
        testTypeAorB.text = ABTest.GetCurrABTypeStr();
        UpdateProcess();
        SetChangeTypeBtn();
        SetLevelUI();
        // Starts in the pre-game layout with the best score and buttons visible.
        SetInitUI(true);
        Messenger.AddListener("Messenger_TurnCylinder", TurnCylinder);
        //如果不是过关界面
        if (!isPassUI)
        {
            // The setter does not push to scoreCon here because the best title is active; the
            // ShowScore call after the branch does.
            CurrScore = 0;
            ShowBestScore();
            int currLevel = PlayerPrefsManger.CURRLEVEL;
            // Overrides SetInitUI(true): the change-type button appears only from level 5 with
            // endless enabled, and the ball button moves left to x = -122 to make room; otherwise
            // it sits at x = 0, y = -7.
            if (currLevel >= 5 && ABTest.IsEndlessEnable())
            {
                NGUITools.SetActive(changeTypeBtn, true);
                ballBtn.transform.localPosition = new Vector3(-122, -7, 0); 
            }
            else
            {
                NGUITools.SetActive(changeTypeBtn, false);
                ballBtn.transform.localPosition = Vector3.up*(-7);
            }
            bestScore = GameController.CurrGameType == GameType.Endless
                ? PlayerPrefsManger.BESTSCORE_Endless
                : PlayerPrefsManger.BESTSCORE_STORY;
            // With no saved best (0) the new-best toast is treated as already shown, so it never
            // fires on a first record.
            isShowNewBestTip = bestScore == 0;
            scoreCon.HideBestScoreTip();
            isShowBestEffect = false;
            // The per-game continue count restarts only on a fresh start.
            GameController.continueTimesAGame = 0;
        }
        else
        {
            // This removes the TurnCylinder listener just added and switches to the in-game
            // layout.
            SuccessRestartInit();
            // A new-best effect earned earlier in the run is shown again in its temporary-hidden
            // state.
            if (isShowBestEffect)
            {
                scoreCon.ShowBestScoreTip();
                scoreCon.TempHideBestScoreTip();
            }
        }
        isPassUI = false;
        scoreCon.ShowScore(currScore);

        UpdateSoundIcon();

        Messenger.AddListener("Messenger_GameFail", Fail);
        Messenger.AddListener<int>("Messenger_ShowContinueTip", ShowContinueTip);
        Messenger.AddListener<int>("Messenger_ShowMotivateTip", ShowMotivateTip);
        Messenger.AddListener<string>("Messenger_ChangeMusic", ChangeMusic);
        isDisplaySliderGuide = true;
        NGUITools.SetActive(slideGuide, true);
        // Saves 0 under the first-enter guide key.
        PlayerPrefs.SetInt("PlayerPrefs_Guide_IsFirstEnterGame", 0);
        InitMusic();

        level.text = "Level " + PlayerPrefsManger.CURRLEVEL;
    }


    public override void Hide()
    {
        base.Hide();
        Messenger.RemoveListener<int>("Messenger_PassPlatform", Pass);
        Messenger.RemoveListener<int, bool>("Messenger_PassPlatform_Shock", PassPlatform_Shock);
        Messenger.RemoveListener("Messenger_GameFail", Fail);
        Messenger.RemoveListener<int>("Messenger_ShowContinueTip", ShowContinueTip);
        Messenger.RemoveListener<int>("Messenger_ShowMotivateTip", ShowMotivateTip);
        Messenger.RemoveListener<string>("Messenger_ChangeMusic", ChangeMusic);
        Messenger.RemoveListener("Messenger_TurnCylinder", TurnCylinder);
        // The best tip is hidden on leave so it does not carry into the next screen.
        scoreCon.HideBestScoreTip();
    }

    public override void Freeze()
    {
        scoreCon.gameObject.SetActive(false);
        // The guide is toggled only while still in use, so Freeze/UnFreeze do not bring it back
        // after the first pass.
        if (isDisplaySliderGuide)
        {
            slideGuide.SetActive(false);
        }
    }

    public override void UnFreeze()
    {
        scoreCon.gameObject.SetActive(true);
        if (isDisplaySliderGuide)
        {
            slideGuide.SetActive(true);
        }
    }

    private void InitMusic()
    {
        string musicName = string.Empty;
        if (GameController.CurrGameType == GameType.Endless)
        {
            //无尽模式
            musicName = DataManager.GetMusicNameByID(1);
        }
        else
        {
            // Story music cycles through the stage count for the variant; with a count of 10,
            // level 12 gives (11 % 10) + 1 = 2. Variant "A" uses the story count, any other uses
            // the new-story count.
            musicName = DataManager.GetMusicNameByID((PlayerPrefsManger.CURRLEVEL - 1)%(ABTest.GetCurrABTypeStr() == "A"? DataManager.GetStageStoryCount() : DataManager.GetStageStoryNewCount()) + 1);
        }
    }

    void ChangeMusic(string musicName)
    {
    }

    //复活初始化游戏UI
    public void ReviveInit()
    {
        // Removing the listener first means later cylinder turns do not re-run SetInitUI during
        // the revived run.
        Messenger.RemoveListener("Messenger_TurnCylinder", TurnCylinder);
        SetInitUI(false);
        CurrScore = scoreBeforeDead;
        scoreBeforeDead = 0;
        // One more continue than before death, capped at 50: 49 becomes 50, and 50 would become 51
        // and is clamped to 50.
        GameController.continueTimesAGame = continueTimesBeforeDead + 1;
        if (GameController.continueTimesAGame >= 50)
        {
            GameController.continueTimesAGame = 50;
        }
        FlurryManager.RecordFlurry(FlurryManager.Event_Continue.Times_AfterShow, GameController.continueTimesAGame.ToString());
    }

    public void SuccessRestartInit()
    {
        // Same in-game layout as a revive, but score and counters are left as they are.
        Messenger.RemoveListener("Messenger_TurnCylinder", TurnCylinder);
        SetInitUI(false);
    }

    //游戏失败
    void Fail()
    {
        // Snapshots taken before the best score is written, for ReviveInit to restore.
        continueTimesBeforeDead = GameController.continueTimesAGame;
        scoreBeforeDead = currScore;

        
        if (GameController.CurrGameType == GameType.Endless)
        {
            PlayerPrefsManger.SetBestScore_Endless(CurrScore);
        }
        else
        {
            PlayerPrefsManger.SetBestScore_story(CurrScore);
        }
    }


    //过关
    void Pass(int continuousCount)
    {
        //滑动引导隐藏掉
        if (isDisplaySliderGuide)
        {
            NGUITools.SetActive(slideGuide, false);
            isDisplaySliderGuide = false;
        }
        // On the first pass the best title is hidden and scoreCon switches to the game score, so
        // the CurrScore setter below starts updating the display.
        if (bestScoreTittle.gameObject.activeSelf)
        {
            NGUITools.SetActive(bestScoreTittle.gameObject, false);
            scoreCon.ShowGameScore();
        }
        UpdateProcess();

        // Divides the combo by the scoring interval; with trigger count 2 the divisor is 3, so a
        // combo of 7 becomes 2.
        continuousCount /= MSingleton<PlatformManager>.Instance.GetTriggerPlatformCount() + 1;
        // Score only on every (trigger count + 1)th pass; with trigger count 2 that is indices 0,
        // 3, 6 and so on.
        if (index% (MSingleton<PlatformManager>.Instance.GetTriggerPlatformCount() + 1) == 0)
        {
            int addScore = 0;
            if (GameController.CurrGameType == GameType.Endless)
            {
                addScore = (continuousCount + 1);
            }
            else
            {
                // Normal mode scales by level: level 4 with a reduced combo of 2 gives 4 × 3 = 12,
                // while endless gives 3.
                addScore = PlayerPrefsManger.CURRLEVEL*(continuousCount + 1);
            }
            // Floating label taken from the UI pool and attached under the top UI so it shows the
            // points gained.
            Transform goalLabel = MSingleton<PoolController>.Instance.SpawnItem("PoolManager/UI/GoalLabel", "Pool_UI");
            goalLabel.parent = topUITrans;
            goalLabel.localScale = Vector3.one;
            goalLabel.localRotation = Quaternion.Euler(Vector3.one);
            goalLabel.GetComponent<GoalLabel>().Init(addScore);
            CurrScore += addScore;

        }

        index++;

        // Fires once per run; it needs a strict > so tying the best does not trigger it.
        if (!isShowNewBestTip && CurrScore > bestScore)
        {
            MSingleton<ToastLabel>.Instance.ShowLabel(ToastLabel.ToastType.NewBest);
            scoreCon.ShowBestScoreTip();
            isShowNewBestTip = true;
            isShowBestEffect = true;
        }

        // Played on every pass, including passes that award no score.
        scoreCon.PlayAddScoreEffect();
    }
    //过关
    void PassPlatform_Shock(int continuousCount, bool isShok)
    {
        // Same scoring cadence as Pass and sharing index with it, but without the guide, title and
        // new-best handling; it also spawns a shock effect fed the reduced combo.
        continuousCount /= MSingleton<PlatformManager>.Instance.GetTriggerPlatformCount() + 1;
        if (index% (MSingleton<PlatformManager>.Instance.GetTriggerPlatformCount() + 1) == 0)
        {
            int addScore = 0;
            if (GameController.CurrGameType == GameType.Endless)
            {
                addScore = (continuousCount + 1);
            }
            else
            {
                addScore = PlayerPrefsManger.CURRLEVEL*(continuousCount + 1);
            }
            Transform goalLabel = MSingleton<PoolController>.Instance.SpawnItem("PoolManager/UI/GoalLabel", "Pool_UI");
            goalLabel.parent = topUITrans;
            goalLabel.localScale = Vector3.one;
            goalLabel.localRotation = Quaternion.Euler(Vector3.one);
            goalLabel.GetComponent<GoalLabel>().Init(addScore);

            CurrScore += addScore;

            Transform shockEffect = MSingleton<PoolController>.Instance.SpawnItem("PoolManager/UI/ShockUIEffect", "Pool_UI");
            shockEffect.parent = topUITrans;
            shockEffect.localScale = Vector3.one;
            shockEffect.localRotation = Quaternion.Euler(Vector3.one);
            shockEffect.GetComponent<ShockEffect>().Init(continuousCount);
        }
        index++;
    }

    void ShowBestScore()
    {
        if (GameController.CurrGameType == GameType.Endless)
        {
            scoreCon.ShowBestScore(PlayerPrefsManger.BESTSCORE_Endless);
        }
        else
        {
            scoreCon.ShowBestScore(PlayerPrefsManger.BESTSCORE_STORY);
        }
    }

    #region Level
    private void SetLevelUI()
    {
        int currLevel = PlayerPrefsManger.CURRLEVEL;
        currLevelLabel.text = currLevel.ToString();
        nextLevelLabel.text = (currLevel + 1).ToString();
    }
    #endregion

    //切换阴阳两面
    void TurnCylinder()
    {
        //按住Button不能开启阴阳面
        if (isPressGameUIBtn)
        {
            // Ignored while a HUD button is held so pressing a button cannot switch layouts.
            return;
        }
        SetInitUI(false);
        scoreCon.ShowScore(currScore);
    }

    private void SetChangeTypeBtn()
    {
    }

    private void SetInitUI(bool isActive)
    {
        // True gives the pre-game layout (best score, guide and buttons); false gives the in-game
        // layout with the game score and no buttons.
        NGUITools.SetActive(bestScoreTittle.gameObject, isActive);
        //初始化分数
        if (isActive)
        {
            scoreCon.ShowBestScore();
        }
        else
        {
            scoreCon.ShowGameScore();
        }

        NGUITools.SetActive(slideGuide, isActive);
        NGUITools.SetActive(soundHoldBtn, isActive);
        NGUITools.SetActive(noAdsBtn, isActive);        
        NGUITools.SetActive(changeTypeBtn, isActive);
        NGUITools.SetActive(ballBtn, isActive);

        

        // Endless hides the level data whatever the layout.
        if (GameController.CurrGameType == GameType.Endless)
            NGUITools.SetActive(levelDataObj.gameObject, false);
    }

    #region  进程条
    void UpdateProcess()
    {
        // Stops the running animation by name so only one coroutine drives the slider.
        StopCoroutine("IncreaseProcess");
        StartCoroutine("IncreaseProcess", MSingleton<PlatformManager>.Instance.GetProcess);
        // Sends the new progress with the level label positions to listeners.
        Messenger.Broadcast("Messenger_OnValueChanged", MSingleton<PlatformManager>.Instance.GetProcess,
            currLevelLabel.transform.position, nextLevelLabel.transform.position);
    }

    IEnumerator IncreaseProcess11(float targetProcess)
    {
        float targetFillAmount = Mathf.Lerp(0.02f, 1, MSingleton<PlatformManager>.Instance.GetProcess);
        while (processSlider00.fillAmount < targetFillAmount)
        {
            processSlider00.fillAmount = Mathf.MoveTowards(processSlider00.fillAmount, targetFillAmount,
                1f*Time.deltaTime);


            processIcon.localPosition = Vector3.Lerp(Vector3.up * 159f + Vector3.left * 0.2f, Vector3.up * -206f + Vector3.left * 0.2f, processSlider00.fillAmount);
            yield return null;
        }
        processSlider00.fillAmount = targetFillAmount;
        processIcon.localPosition = Vector3.Lerp(Vector3.up * 159f + Vector3.left * 0.2f, Vector3.up * -206f + Vector3.left * 0.2f, processSlider00.fillAmount);
    }

    IEnumerator IncreaseProcess(float targetProcess)
    {
        float targetValue = MSingleton<PlatformManager>.Instance.GetProcess;
        // Moves up at 1 unit per second, so going from 0.2 to 0.5 takes 0.3 seconds; if the target
        // is lower, the loop is skipped and the value jumps to it.
        while (precessUISlider.value < targetValue)
        {
            precessUISlider.value = Mathf.MoveTowards(precessUISlider.value, targetValue,
                1f * Time.deltaTime);
            if (precessUISlider.value > 0.99f)
            {
                precessUISlider.value = 0.99f;
            }
            yield return null;
        }
        // The final value is capped at 0.99, so a target of 1 ends at 0.99.
        precessUISlider.value = targetValue;
        if (precessUISlider.value > 0.99f)
        {
            precessUISlider.value = 0.99f;
        }
    }

    #endregion

    public void ClickChangeType()
    {
        MSingleton<SoundController>.Instance.PlayEffect(SoundsType.Button, false, 1);
        // Endless switches to Story and Normal switches to Endless; any other type only refreshes
        // the best score.
        if (GameController.CurrGameType == GameType.Endless)
        {
            Messenger.Broadcast("Messenger_ChangeGameType", GameType.Story);
            Messenger.Broadcast("Messenger_StartGame");
            NGUITools.SetActive(levelDataObj.gameObject, true);
            MSingleton<ToastLabel>.Instance.ShowLabel(ToastLabel.ToastType.Normal);
            FlurryManager.RecordFlurry(FlurryManager.Event_UI.Button_Clicks, "Endless");
        }
        else if (GameController.CurrGameType == GameType.Normal)
        {
            Messenger.Broadcast("Messenger_ChangeGameType", GameType.Endless);
            Messenger.Broadcast("Messenger_StartGame");
            NGUITools.SetActive(levelDataObj.gameObject, false);
            MSingleton<ToastLabel>.Instance.ShowLabel(ToastLabel.ToastType.Endless);
            FlurryManager.RecordFlurry(FlurryManager.Event_UI.Button_Clicks, "Normal");
        }
        ShowBestScore();
        SetChangeTypeBtn();
    }

    public void ClickGameUIBtn()
    {
        // Held-state flag read by TurnCylinder.
        isPressGameUIBtn = true;
    }

    public void ReleaseGameUIBtn()
    {
        isPressGameUIBtn = false;
    }

    public void ClickBallBtn()
    {
        MSingleton<SoundController>.Instance.PlayEffect(SoundsType.Button, false, 1);
        // The ball-skin screen opens through the black-mask transition callback.
        MSingleton<BlackMaskTransit>.Instance.StartCor(OpenBallSkins);
        FlurryManager.RecordFlurry(FlurryManager.Event_UI.Button_Clicks, "Balls");
    }

    void OpenBallSkins()
    {
        Messenger.Broadcast("Messenger_OpenBallSkins");
    }

    public void SoundHoldBtn()
    {
        Debug.Log("sound hold hold hold");
    }

    public void NoAdsBtn()
    {
        MSingleton<SoundController>.Instance.PlayEffect(SoundsType.Button, false, 1);
        // Does nothing once ads are already removed; otherwise starts a purchase of the first SKU.
        if (Platform.IsAdsFree())
        {
            return;
        }
        Platform.Billing(Platform.coinSkus[0]);
        FlurryManager.RecordFlurry(FlurryManager.Event_UI.Button_Clicks, "NoAds");
    }
    //连击提示
    void ShowContinueTip(int continuousCount)
    {
        // Shown combo is one more than the count received.
        comboTipCon.ShowComTip(continuousCount + 1);
    }
    void ShowMotivateTip(int continuousCount)
    {
        if (continuousCount < 2)
        {
            return;
        }
    }
    #region 声音按钮
    public void ClickSoundOnOffBtn()
    {
        MSingleton<SoundController>.Instance.PlayEffect(SoundsType.Button, false, 1);
        MSingleton<SoundController>.Instance.ClickSoundOnOffBtn();
        UpdateSoundIcon();
    }

    private void UpdateSoundIcon()
    {
        // The normal sprite is updated too, so the button does not revert to the old icon.
        soundBtn.spriteName = MSingleton<SoundController>.Instance.IsSoundOn() ? "shengYin_01" : "shengYin_02";
        UIButton soundBtnUIButton = soundBtn.GetComponent<UIButton>();
        if (soundBtnUIButton != null)
        {
            soundBtnUIButton.normalSprite = soundBtn.spriteName;
        }
    }
    #endregion


    #region 初始化最佳分数
    /// <summary>
    /// Loaded on a fresh Init for the current mode and compared in Pass.
    /// </summary>
    private int bestScore;
    /// <summary>
    /// Guards the new-best toast so it fires at most once per run.
    /// </summary>
    private bool isShowNewBestTip;

    //是否显示了创造最佳记录的效果
    private bool isShowBestEffect;
    #endregion

    public UILabel songNameUILabel;

    /// <summary>
    /// Copied from the game's continue count in Fail, read in ReviveInit.
    /// </summary>
    private int continueTimesBeforeDead;


    /// <summary>
    /// Counts platform passes since the last Init; Pass and PassPlatform_Shock both advance it.
    /// </summary>
    private int index;
}
