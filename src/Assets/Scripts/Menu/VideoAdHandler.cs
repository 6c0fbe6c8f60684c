/*
 * Shows rewarded videos through UnityAdsHelper and, when one completes, runs the callback stored
 * for it; the parameterless overload stores a grant of 3500 credits. The instance persists across
 * scene loads.
 */
using System;
using UnityEngine;
using UnityEngine.Advertisements;

public class VideoAdHandler : MonoBehaviour {

    public static VideoAdHandler instance;
    /// <summary>
    /// Overwritten by each ShowAdvertisement call; OnVideoCompleted runs whichever was stored last.
    /// </summary>
    private Action callBack;

    void OnEnable()
    {
        instance = this;
        DontDestroyOnLoad(gameObject);
        
    }

	void Start () 
    {
        Advertisement.Initialize(vg_interstitial.unityAdsid, false);
	}
	
    public void ShowAdvertisement()
    {
        callBack = GiveReward;
        UnityAdsHelper.ShowAd("rewardedVideoZone", OnVideoCompleted);
    }

    public void ShowAdvertisement(Action cb)
    {
        callBack = cb;
        UnityAdsHelper.ShowAd("rewardedVideoZone", OnVideoCompleted);
    }

    private void GiveReward()
    {
        Account.instance.Money += 3500;
        Account.instance.MiniSave();
    }

    private void OnVideoCompleted()
    {
        callBack.Invoke();
    }
}
