/*
 * Appodeal bridge: it registers itself as the interstitial and rewarded video listener,
 * initializes the SDK for both ad types, shows ads on request, and reports load failures and
 * completed views to Unity Analytics. A finished rewarded video gives bonesCountForRewardedVideo
 * to the Bones component found at Start and waits while its animation runs.
 */
using AppodealAds.Unity.Api;
using AppodealAds.Unity.Common;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;

public class MyAdvertisement : MonoBehaviour, IInterstitialAdListener, IRewardedVideoAdListener
{
    private string appKey = "YOUR_APPODEAL_APP_KEY";
    bool testing = false;
    /// <summary>
    /// Found once in Start and used by VideoFinished, so a Bones object must exist when this
    /// component starts.
    /// </summary>
    Bones bonesScript;

    // После просмотра рекламного ролика добываем
    int bonesCountForRewardedVideo = 50;

    void Start()
    {
        bonesScript = FindObjectOfType<Bones>();
        // Registration is repeated in Init, which another component may call before this Start
        // runs.
        Appodeal.setRewardedVideoCallbacks(this);
        Appodeal.setInterstitialCallbacks(this);

    }

    public void Init()
    {
        Appodeal.setTesting(testing);
        Appodeal.setRewardedVideoCallbacks(this);
        Appodeal.setInterstitialCallbacks(this);
        // Enables both types that the show calls below use.
        Appodeal.initialize(appKey, Appodeal.REWARDED_VIDEO | Appodeal.INTERSTITIAL);
    }
    
    public void ShowRewardedVideo()
    {
        Appodeal.show(Appodeal.REWARDED_VIDEO);
    }

    public void ShowInterstitial()
    {
        Appodeal.show(Appodeal.INTERSTITIAL);
    }

    private IEnumerator VideoFinished()
    {
        // Adds 50 bones by default, then yields one frame at a time while IsRun reports the
        // animation is still running.
        bonesScript.SetNewBones(bonesCountForRewardedVideo);
        // Пока кости летят - не даём запускать новую анимацию
        while (bonesScript.IsRun())
        {
            yield return null;
        }
    }

    public void onInterstitialLoaded(){ }

    public void onInterstitialFailedToLoad()
    {
        string nameOfEvent = "Appodeal_Interstitial";
        Dictionary<string, object> param = new Dictionary<string, object>();
        param.Add("showed", false);
        Analytics.CustomEvent(nameOfEvent, param);
    }

    public void onInterstitialShown(){ }

    public void onInterstitialClicked(){ }

    public void onInterstitialClosed()
    {
        string nameOfEvent = "Appodeal_Interstitial";
        Dictionary<string, object> param = new Dictionary<string, object>();
        param.Add("showed", true);
        Analytics.CustomEvent(nameOfEvent, param);
        StartCoroutine(VideoFinished());
    }

    public void onRewardedVideoLoaded(){ }

    public void onRewardedVideoFailedToLoad()
    {
        string nameOfEvent = "Appodeal_RewardedVideo";
        Dictionary<string, object> param = new Dictionary<string, object>();
        param.Add("showed", false);
        Analytics.CustomEvent(nameOfEvent, param);
    }

    public void onRewardedVideoShown(){ }

    public void onRewardedVideoClosed(){ }

    /// <summary>
    /// Logs showed as true; the reward uses the local count, not the amount and name passed in by
    /// the SDK.
    /// </summary>
    public void onRewardedVideoFinished(int amount, string name)
    {
        string nameOfEvent = "Appodeal_RewardedVideo";
        Dictionary<string, object> param = new Dictionary<string, object>();
        param.Add("showed", true);
        Analytics.CustomEvent(nameOfEvent, param);
        StartCoroutine(VideoFinished());
    }
}
