/*
 * Shows a quit confirmation pop-up. Init scales the background in and pauses the game by setting
 * time scale to 0; Hide restores time, plays scale-out and fade tweens, and runs base.Hide in
 * HideMethod 0.35 seconds later. While that hide runs, both buttons are ignored.
 */
using UnityEngine;
using UIFrame;

public class QuitUI : BaseUI
{
    public AnimationCurve showAnimaCurve;
    public AnimationCurve hideAnimaCurve;
    public GameObject quitUIBg;

    private TweenScale ts;
    private bool isPlayHideTween;
    public bool IsPlayHideTween
    {
        get { return isPlayHideTween; }
    }
    private TweenAlpha ta;

    public FitScale_Windows fitScale_Windows;
    public override void Init()
    {
        isPlayHideTween = false;
        base.Init();
        ts = UITweener.Begin<TweenScale>(quitUIBg, 0.25f, 0);
        ts.animationCurve = showAnimaCurve;
        ts.from = Vector3.one * 0.5f;
        // Final scale comes from the window fit ratio rather than 1.
        ts.to = Vector3.one * fitScale_Windows.GetRatio();
        Time.timeScale = 0;
        GameController.isPauseUI = true;
        FlurryManager.RecordFlurry(FlurryManager.Event_UI.Button_Clicks, "Escape");
    }

    
    public override void Hide()
    {
        isPlayHideTween = true;
        ts = UITweener.Begin<TweenScale>(quitUIBg, 0.35f, 0);
        ts.animationCurve = hideAnimaCurve;
        ts.from = Vector3.one * fitScale_Windows.GetRatio();
        ts.to = Vector3.one * 0;
        ta = UITweener.Begin<TweenAlpha>(quitUIBg, 0.2f, 0.05f);
        ta.method = UITweener.Method.Linear;
        ta.from = 1;
        ta.to = 0;
        // Time is restored before Invoke because Invoke uses scaled time, so a delay would never
        // finish at time scale 0.
        Time.timeScale = 1;
        GameController.isPauseUI = false;
        Invoke("HideMethod", 0.35f );
    }

    private void HideMethod()
    {
        isPlayHideTween = false;
        // Fade is reset and disabled so the next opening starts fully visible.
        ta.ResetToBeginning();
        ta.enabled = false;
        base.Hide();
    }

    public void ClickQuitBtn()
    {
        if (isPlayHideTween)
        {
            return;
        }
        MSingleton<SoundController>.Instance.PlayEffect(SoundsType.Button, false, 1);
        FlurryManager.RecordFlurry(FlurryManager.Event_UI.Button_Clicks, "Quit_Quit");
        // Schedules a notification before quitting.
        Platform.SetNotificationAlarm();
        Application.Quit();
    }

    public void ClickCloseBtn()
    {
        if (isPlayHideTween)
        {
            return;
        }
        MSingleton<SoundController>.Instance.PlayEffect(SoundsType.Button, false, 1);
        // Closing is done through broadcasts rather than calling Hide directly.
        Messenger.Broadcast("Messenger_HideQueue");
        Messenger.Broadcast("Messenger_ClickRateBtn");
        FlurryManager.RecordFlurry(FlurryManager.Event_UI.Button_Clicks, "Quit_Close");
    }
}
