/*
 * Connects the game to the Appodeal ad SDK. On Start the component stores itself in the static
 * manager field, initializes the SDK with the serialized appKey, and starts a coroutine that shows
 * a banner after a delay. Init registers this one component as the listener for banner,
 * interstitial, skippable, non-skippable and rewarded video events, so every SDK callback lands in
 * one of the on... methods here. Most of those callbacks only print a message, and the rewarded
 * video ones do nothing.
 */
using AppodealAds.Unity.Api;
using AppodealAds.Unity.Common;
using System.Collections;
using UnityEngine;

public class AdManager : MonoBehaviour  ,  IBannerAdListener, IInterstitialAdListener, INonSkippableVideoAdListener, IRewardedVideoAdListener, ISkippableVideoAdListener
{
    /// <summary>
    /// Assigned in Start, not Awake, so a script that reads it from its own Awake, or before this
    /// Start runs, finds it unset.
    /// </summary>
    public static AdManager manager;
    [SerializeField]
    public string appKey = "YOUR_APPODEAL_APP_KEY";

    bool watchingNonSkipable;

    System.Action nonSkipableFinished, nonSkipableFailed;

    // Use this for initialization
    void Start()
    {
        manager = this;
        Init();
        StartCoroutine(startBanner());
    }

    IEnumerator startBanner()
    {
        // WaitForSeconds counts scaled time, so this three-second delay stretches while
        // Time.timeScale is below 1 and does not end while it is 0.
        yield return new WaitForSeconds(3);
        ShowBanner();
    }


    public void ShowInterstitial()
    {
        Appodeal.show(1, "rewarded_click");
    }
    public void ShowBanner()
    {
        Appodeal.show(16);
    }

    private void Init()
    {
        // The same type value 17 goes to initialize, confirm, cache and setAutoCache, so all four
        // work on one set of ad types; the show calls above use 1 and 16.
        Appodeal.initialize(appKey, 17);
        Appodeal.confirm(17);
        Appodeal.cache(17);
        Appodeal.setTesting(false); 
        Appodeal.setAutoCache(17, true);
        Appodeal.setSmartBanners(false);

        // Each setter takes this component through the matching listener interface, which is why
        // the class implements all five.
        Appodeal.setBannerCallbacks(this);
        Appodeal.setInterstitialCallbacks(this);
        Appodeal.setSkippableVideoCallbacks(this);
        Appodeal.setNonSkippableVideoCallbacks(this);
        Appodeal.setRewardedVideoCallbacks(this);
    }

    public void onBannerLoaded()
    {

        print("Banner loaded");
    }

    public void onBannerFailedToLoad()
    {
        print("Banner failed");
    }

    public void onBannerShown()
    {
        print("Banner opened");
    }

    public void onBannerClicked()
    {
        print("banner clicked");
    }


    public void onInterstitialLoaded()
    {
        print("Interstitial loaded");
    }

    public void onInterstitialFailedToLoad()
    {
        print("Interstitial failed");
    }

    public void onInterstitialShown()
    {
        print("Interstitial opened");
    }

    public void onInterstitialClicked()
    {
        print("Interstitial clicked");
    }

    public void onInterstitialClosed()
    {
        print("Interstitial closed");
    }

    public void onSkippableVideoLoaded()
    {
        print("Skippable Video loaded");
    }

    public void onSkippableVideoFailedToLoad()
    {
        print("Skippable Video failed");
    }

    public void onSkippableVideoShown()
    {
        print("Skippable Video opened");
    }

    public void onSkippableVideoClosed()
    {
        print("Skippable Video closed");
    }

    public void onSkippableVideoFinished()
    {
        print("Skippable Video finished");
    }

    public void onNonSkippableVideoLoaded()
    {
    }

    public void onNonSkippableVideoFailedToLoad()
    {
        if (watchingNonSkipable)
        {
            watchingNonSkipable = false;
            if (nonSkipableFailed != null)
                nonSkipableFailed();
        }
    }

    public void onNonSkippableVideoShown()
    {
    }

    public void onNonSkippableVideoClosed()
    {
    }

    public void onNonSkippableVideoFinished()
    {
        if (watchingNonSkipable)
        {
            watchingNonSkipable = false;
            if (nonSkipableFinished != null)
                nonSkipableFinished();
        }
    }

    public void onRewardedVideoLoaded()
    {
    }

    public void onRewardedVideoFailedToLoad()
    {
    }

    public void onRewardedVideoShown()
    {
    }

    public void onRewardedVideoClosed()
    {
    }

    public void onRewardedVideoFinished(int amount, string name)
    {
    }
}
