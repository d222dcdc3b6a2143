/*
 * Loads and shows one full-screen interstitial ad at a time through the Google Mobile Ads
 * interstitial API, and keeps one persistent instance reachable through Instance.
 * RequestInterstitialAd builds the ad and subscribes the private handlers, which switch on an
 * indicator object when it loads or destroy the ad when it closes, fails or leaves the app. ShowAd
 * and ValidAd share the i_currentCall countdown, so only some calls to ShowAd actually try to show
 * an ad; ResetCalls and DebitCalls adjust that countdown from outside.
 */
using UnityEngine;
using System;
using GoogleMobileAds.Api;

/// <summary>
/// Carries no data: the constructor accepts a type and stores nothing.
/// </summary>
public sealed class MonoPInvokeCallbackAttribute : Attribute
{
       public MonoPInvokeCallbackAttribute(Type type) { }
}

public class AdController : MonoBehaviour
{
    public static AdController Instance;

    public GameObject go_loadingOk;
    public GameObject go_showOk;

    InterstitialAd ad_interstitial;

    /// <summary>
    /// Number of ShowAd calls that are skipped after each attempt to show.
    /// </summary>
    const int i_callStep = 2;
    int i_currentCall;
   
	// Use this for initialization
	public void Start ()
    {
        // Instance is assigned in Start, not Awake, so other scripts' Awake cannot rely on it yet.
        // A copy left from an earlier scene is destroyed, so only one stays.
        if (Instance != null && Instance != this)
            Destroy(Instance.gameObject);
        Instance = this;
        DontDestroyOnLoad(this);
    }

    /// <summary>
    /// Each call replaces ad_interstitial with a new ad object and subscribes the four handlers to
    /// it before loading starts.
    /// </summary>
    public void RequestInterstitialAd()
    {
        this.ad_interstitial = new InterstitialAd("YOUR_AD_UNIT_ID");
        this.ad_interstitial.OnAdLoaded += this.OnAdLoaded;
        this.ad_interstitial.OnAdClosed += this.OnAdClosed;
        this.ad_interstitial.OnAdFailedToLoad += this.OnAdFailedToLoad;
        this.ad_interstitial.OnAdLeavingApplication += this.OnAdLeavingApplication;
        // Create an empty ad request.
        AdRequest request = new AdRequest.Builder().Build();
        // Load the interstitial with the request.
        this.ad_interstitial.LoadAd(request);
    }

    /// <summary>
    /// Trace with i_callStep 2 and a countdown of 0: call 1 tries to show and sets the countdown to
    /// 2, calls 2 and 3 only count down to 0, and call 4 tries again. The countdown is reset even
    /// when no loaded ad exists, so a failed attempt still uses up the next two calls.
    /// </summary>
    public void ShowAd()
    {
        if (i_currentCall > 0)
        {
            i_currentCall--;
        }
        else
        {
            i_currentCall = i_callStep;
            if (ad_interstitial == null)
            {
                return;
            }
            if (!ad_interstitial.IsLoaded())
            {
                return;
            }
            ad_interstitial.Show();
            if (go_showOk != null)
            {
                go_showOk.gameObject.SetActive(true);
            }
        }
    }

    public void DestroyAd()
    {
        if (ad_interstitial == null)
        {
            return;
        }
        ad_interstitial.Destroy();
    }

    public bool ValidAd()
    {

        if (ad_interstitial == null)
        {
            return false;
        }
        if (!ad_interstitial.IsLoaded())
        {
            return false;
        }
        
        // True only when the countdown is zero or below, which is when the next ShowAd would try
        // to show.
        return i_currentCall <= 0? true : false;
    }

    public void ResetCalls()
    {

        i_currentCall = 0;
    }

    public void DebitCalls()
    {
        // Has no lower bound, so repeated calls push the countdown below zero; ShowAd treats any
        // value of zero or less as ready.
        i_currentCall--;
    }

    #region AdMethods

    private void OnAdLoaded(object sender, EventArgs args)
    {

        if (go_loadingOk != null)
        {
            go_loadingOk.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Closing, failing to load and leaving the app all release the ad the same way; nothing here
    /// requests a replacement, so another ad only loads after RequestInterstitialAd is called
    /// again.
    /// </summary>
    private void OnAdClosed(object sender, EventArgs args)
    {
        DestroyAd();
    }

    private void OnAdFailedToLoad(object sender, EventArgs args)
    {
        DestroyAd();
    }

    private void OnAdLeavingApplication(object sender, EventArgs args)
    {
        DestroyAd();
    }

    #endregion
}
