/*
 * Loads a reward video at Start and again after each showing; showing clears the held ad first,
 * and a verified reward goes to GameManager's GetVideoReward.
 */
using CSJ;
using UnityEngine;

public class CSJManager : MonoBehaviour
{
    public string codeId = "YOUR_CSJ_CODE_ID";
    // Null until a reward video is loaded.
    public RewardVideoAd rewardAd;
    private void Start()
    {
        LoadRewardAd();
    }
    void LoadRewardAd()
    {
        AdNative.LoadRewardVideoAd(codeId, ad => rewardAd = ad);
    }
    public void ShowRewardAd()
    {
        RewardVideoAd ad = rewardAd;
        rewardAd = null;
        ad.Show(rewardVerify =>
        {
            if (rewardVerify)
                GameManager.Instance.GetVideoReward();
        });
        LoadRewardAd();
    }
}
