/*
 * Starts Umeng analytics with the app key and channel when Init is called.
 */
using UnityEngine;

public class UmengManager : MonoBehaviour
{
    public string appKey = "YOUR_UMENG_APP_KEY";
    public string channel = "Taptap";
    public void Init()
    {
        Umeng.Analytics.Start(appKey, channel);
    }
}
