/*
 * The game's side of the ads: the banner's shown state, the full-screen ad asked of Platform, and
 * the callbacks the ads SDK calls by name. A finished rewarded video revives through the dead
 * screen, a skipped one and a closed interstitial are broadcast.
 */
using UnityEngine;
using UIFrame;

public class AdsController : MSingleton<AdsController>
{
    private bool isShowBanner;

    // True while an interstitial is on screen; AdMaskTransit then waits for its close.
    private bool isShowInterstitial;
    public bool IsShowInterstitial
    {
        get { return isShowInterstitial; }
    }

    void Awake()
    {
        base.Awake();
    }

    public void ShowBanner()
    {
        isShowBanner = true;
        Debug.Log("Ads: show banner");
    }

    public void HideBanner()
    {
        isShowBanner = false;
        Debug.Log("Ads: hide banner");
    }

    public void ShowFullScreenAd()
    {
        Platform.ShowFullScreenAd();
    }

    #region SDK callbacks
    public void OnInterstitialClosed()
    {
        isShowInterstitial = false;
        Messenger.Broadcast("Messenger_CloseInterstitialAd");
    }

    public void OnVideoAdsFinished()
    {
        MSingleton<UIManager>.Instance.failUI.GetComponent<DeadUI>().ReviveAction();
    }

    public void OnVideoAdsSkipped()
    {
        Messenger.Broadcast("Messenger_AdsSkip");
    }
    #endregion
}
