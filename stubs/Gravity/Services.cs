// Plain stand-ins for the outside services the menus call: the ad network and analytics
// (Gravity.ColorRoad), the platform's exit service (Gravity.Platform) and the banner provider
// (Gravity.Platform.Android). They log what is asked of them and answer as a working service would;
// no ad is shown and nothing leaves this machine.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Gravity.ColorRoad
{
    public enum AdsType
    {
        Banner,
        Interstitial,
        RewardVideo,
    }

    public enum AdsResult
    {
        ADS_FINISHED,
        Finish = ADS_FINISHED,
    }

    public class AdvertisementManager
    {
        public static readonly AdvertisementManager Instance = new AdvertisementManager();

        /// <summary>
        /// The ads shown so far, by scene id.
        /// </summary>
        public readonly List<string> shownAds = new List<string>();

        /// <summary>
        /// Whether the network has a reward video to show; it has unless a test says otherwise.
        /// </summary>
        public bool rewardVideoAvailable = true;

        public bool IsRewardVideoAvailable(string adSceneId)
        {
            return rewardVideoAvailable;
        }

        /// <summary>
        /// Reports the ad finished at once.
        /// </summary>
        public void Show(string adSceneId, AdsType type, Action<AdsResult> callback)
        {
            Debug.Log("Ad shown: " + adSceneId + " (" + type + ")");
            shownAds.Add(adSceneId);
            callback(AdsResult.ADS_FINISHED);
        }
    }

    public class AnalyticsManager
    {
        public static readonly AnalyticsManager Instance = new AnalyticsManager();

        public readonly List<string> sentEvents = new List<string>();

        public void SendEvent(string name)
        {
            Debug.Log("Analytics: " + name);
            sentEvents.Add(name);
        }
    }
}

namespace Gravity.Platform
{
    public class ServiceProviderManager
    {
        public static readonly ServiceProviderManager Instance = new ServiceProviderManager();

        /// <summary>
        /// For a platform that asks the player itself; this one has no exit dialog.
        /// </summary>
        public event Action<bool> OnGameExitComplete;

        public event Action OnShowGameExitComplete;

        /// <summary>
        /// No platform exit dialog here, so the game is asked to show its own.
        /// </summary>
        public void ExitGame()
        {
            if (OnShowGameExitComplete != null) OnShowGameExitComplete();
        }
    }
}

namespace Gravity.Platform.Android
{
    public class WBServiceProvider
    {
        public static readonly WBServiceProvider Instance = new WBServiceProvider();

        public readonly HashSet<string> openAds = new HashSet<string>();

        public void OpenAds(string adSceneId)
        {
            Debug.Log("Ad opened: " + adSceneId);
            openAds.Add(adSceneId);
        }

        public void CloseAds(string adSceneId)
        {
            Debug.Log("Ad closed: " + adSceneId);
            openAds.Remove(adSceneId);
        }
    }
}
