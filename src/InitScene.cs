/*
 * Runs once at scene start to prepare stored preferences, choose the interface language, show a
 * randomly chosen icon and start the analytics and ad components.
 */
using I2.Loc;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class InitScene : MonoBehaviour
{
    public bool clearData;
    public GameObject unityAds;
    public GameObject umeng;//友盟统计
    public Sprite[] iconList;
    public Image icon;
    private void Awake()
    {
        // DeleteAll runs before every write below, so a cleared launch still receives all the
        // defaults.
        if (clearData == true)
            PlayerPrefs.DeleteAll();
        PlayerPrefs.SetInt("clickTimes", 5);
        PlayerPrefs.SetInt("isTiaozhan", 0);
        PlayerPrefs.SetInt("isNormalTiaozhan", 0);
        PlayerPrefs.SetInt("offlinelocked", 1);
        // Reading with a default and writing it back keeps an existing value but creates the key
        // with 1 on first launch, whereas the keys above are overwritten on every launch.
        PlayerPrefs.SetInt("offlinesensibility", PlayerPrefs.GetInt("offlinesensibility", 1));
        PlayerPrefs.SetInt("moreoutputsensibility", PlayerPrefs.GetInt("moreoutputsensibility", 1));
        PlayerPrefs.SetInt("doubleoutputsensibility", PlayerPrefs.GetInt("doubleoutputsensibility", 1));
        PlayerPrefs.SetInt("tzfail", 0);
        PlayerPrefs.SetInt("knifeIndex0state", PlayerPrefs.GetInt("knifeIndex0state", 2));
        if(Util.SystemLanguage() == false)
        {
            LocalizationManager.CurrentLanguage = "English";
        }else
        {
            LocalizationManager.CurrentLanguage = "Chinese";
        }
        // Random.Range with ints excludes the upper bound, so any index from 0 to Length-1 can be
        // picked; an empty list throws here.
        icon.sprite = iconList[Random.Range(0,iconList.Length)];
        icon.gameObject.SetActive(true);
        icon.DOColor(Color.white, 0.2f);
        umeng.GetComponent<UmengManager>().Init();
        unityAds.GetComponent<UnityAdsScripte>().Init();
        TapDB.onStart("YOUR_TAPDB_APP_ID", "Taptap", "", false);
    }
}
