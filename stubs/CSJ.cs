// Plain stand-in for the CSJ ad SDK: a reward video loads while the network is reachable, and a
// shown one reports the reward earned.
using System;
using UnityEngine;

namespace CSJ
{
    public class RewardVideoAd
    {
        public void Show(Action<bool> onRewardVerify) => onRewardVerify(true);
    }

    public static class AdNative
    {
        public static void LoadRewardVideoAd(string codeId, Action<RewardVideoAd> onLoad)
        {
            if (Application.internetReachability != NetworkReachability.NotReachable)
                onLoad(new RewardVideoAd());
        }
    }
}
