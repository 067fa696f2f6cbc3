/*
 * Keeps the last awakened instance in Instance, initialises Unity Ads in Init without test mode,
 * and shows rewarded videos whose finished result calls GameManager.GetVideoReward.
 */
using UnityEngine;
using UnityEngine.Advertisements;

public class UnityAdsScripte : MonoBehaviour
{
    public static UnityAdsScripte Instance;
    public string gameId = "YOUR_UNITY_ADS_GAME_ID";
    private void Awake()
    {
        Instance = this;
    }
    public void Init()
    {
        Advertisement.Initialize(gameId, false);
    }
    public void ShowAd()
    {
        Advertisement.Show("rewardedVideo", new ShowOptions
        {
            resultCallback = result =>
            {
                if (result == ShowResult.Finished)
                    GameManager.Instance.GetVideoReward();
            }
        });
    }
}
