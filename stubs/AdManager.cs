// A stand-in for the ad network's manager: no ad is fetched or shown, each call writes a line to the log.
using UnityEngine;

public class AdManager : MonoBehaviour {
    private bool interstitialLoaded;

    //####### STATIC METHODS & SINGLETON #######
    private static AdManager _instance;
    public static AdManager instance {
        get {
            if (_instance == null) {
                _instance = FindObjectOfType<AdManager>();
            }
            return _instance;
        }
    }

    private void Start() {
        RequestInterstitial();
    }

    public bool isInterstitialLoaded() {
        return interstitialLoaded;
    }

    public void ShowInterstitial() {
        Debug.Log("Ads: interstitial shown");
        // A shown interstitial is used up. What the network's closed event does: let the game start.
        interstitialLoaded = false;
        GameController.instance.PlayAfterAd();
    }

    public void RequestBanner() {
        Debug.Log("Ads: banner requested");
    }

    /// <summary>
    /// The interstitial counts as loaded once requested.
    /// </summary>
    public void RequestInterstitial() {
        Debug.Log("Ads: interstitial requested");
        interstitialLoaded = true;
    }
}
