/*
 * Drives one entry in the knife selection list. Its state comes from the "knifeIndex{n}state"
 * preference, where 0 is locked, 1 unlocked and 2 in use. Per-frame subscriptions keep the visuals
 * and progress text in line with that state. One-shot watchers unlock the entry once the player
 * level, the "knifeWatch" count or the "jltzTimes" count reaches its threshold. Selecting or
 * buying demotes the sibling in use, makes this entry the one in use, saves both and sets the game
 * knife sprite to knifeSpriteList[knifeIndex].
 */
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UniRx;
using UnityEngine.Advertisements;
using DG.Tweening.Core;
using System;

public class KnifeItem : MonoBehaviour
{
    public int knifeIndex;
    public GameObject lockObj;
    public GameObject unLockObj;
    public GameObject lockIcon;
    /// <summary>
    /// knifeIndex builds this entry's preference key and also indexes knifeSpriteList.
    /// </summary>
    public KnifeState state;
    public GetType getType;
    public Image icon;
    public Text text;
    /// <summary>
    /// These are the thresholds for the LV, WATCHVIDEO and JLTZ unlock rules; only the one that
    /// matches getType is read.
    /// </summary>
    public int getLevel;
    public int watchVideoTimes;
    public int jltzTimes;
    // Start is called before the first frame update
    void Start()
    {
        // A stored value other than 0, 1 or 2 leaves state at its serialized value.
        if (PlayerPrefs.GetInt("knifeIndex" + knifeIndex + "state", 0) == 0)
        {
            state = KnifeState.LOCK;
        }
        else if (PlayerPrefs.GetInt("knifeIndex" + knifeIndex + "state", 0) == 1)
        {
            state = KnifeState.UNLOCK;
        }
        else if (PlayerPrefs.GetInt("knifeIndex" + knifeIndex + "state", 0) == 2)
        {
            state = KnifeState.USING;
        }
        CheckState();
        // The watchers set only the in-memory state and require the stored state to still be 0, so
        // each launch re-derives an earned unlock from the counters until the knife is first
        // selected.
        if (getType == global::GetType.LV)
        {
            if (Util.SystemLanguage() == false)
            {
                string temp = transform.Find("PlayerLevel").GetComponent<Text>().text;
                // For example, "5级解锁" becomes "5.UNLOCK", then "5\nUNLOCK", and is shown as
                // "LV5\nUNLOCK".
                temp = temp.Replace("级解锁",".UNLOCK");
                temp = temp.Replace(".","\n");
                transform.Find("PlayerLevel").GetComponent<Text>().text = "LV" + temp;
            }
            Observable.EveryUpdate()
            .Where(_ => PlayerPrefs.GetInt("playerLevel", 0) >= getLevel && PlayerPrefs.GetInt("knifeIndex" + knifeIndex + "state", 0) == 0)
            .First()
            .Subscribe(_ =>
            {
                state = KnifeState.UNLOCK;
            }).AddTo(this);
        }else if (getType == global::GetType.WATCHVIDEO)
        {
            Observable.EveryUpdate()
            .Where(_ => PlayerPrefs.GetInt("knifeWatch", 0) >= watchVideoTimes && PlayerPrefs.GetInt("knifeIndex" + knifeIndex + "state", 0) == 0)
            .First()
            .Subscribe(_ =>
            {
                state = KnifeState.UNLOCK;
            }).AddTo(this);
        }else if (getType == global::GetType.JLTZ)
        {
            Observable.EveryUpdate()
            .Where(_ => PlayerPrefs.GetInt("jltzTimes", 0) >= jltzTimes && PlayerPrefs.GetInt("knifeIndex" + knifeIndex + "state", 0) == 0)
            .First()
            .Subscribe(_ =>
            {
                state = KnifeState.UNLOCK;
            }).AddTo(this);
        }
    }

    void CheckState()
    {
        // These run every frame for the object's lifetime, so the Set methods reapply the visuals
        // over and over, and a state change made anywhere shows on the next frame.
        Observable.EveryUpdate()
            .Where(_ => state == KnifeState.LOCK)
            .Subscribe(_ =>
            {
                SetLock();
            }).AddTo(this);
        Observable.EveryUpdate()
            .Where(_ => state == KnifeState.USING)
            .Subscribe(_ =>
            {
                SetUsing();
            }).AddTo(this);
        Observable.EveryUpdate()
            .Where(_ => state == KnifeState.UNLOCK)
            .Subscribe(_ =>
            {
                SetUnlock();
            }).AddTo(this);
        Observable.EveryUpdate()
            .Where(_ => getType == global::GetType.WATCHVIDEO)
            .Subscribe(_ =>
            {
                text.text = PlayerPrefs.GetInt("knifeWatch", 0) + "/" + watchVideoTimes;
            }).AddTo(this);
        // The target shown is a fixed 10 and does not follow the jltzTimes threshold field; the
        // separator becomes a line break, so 4 successes show "4/10" above the label.
        Observable.EveryUpdate()
            .Where(_ => getType == global::GetType.JLTZ)
            .Subscribe(_ =>
            {
                string temp = PlayerPrefs.GetInt("jltzTimes", 0) +"/10n奖励挑战成功";
                temp = temp.Replace('n', '\n');
                if(Util.SystemLanguage() == false)
                {
                    temp = PlayerPrefs.GetInt("jltzTimes", 0) + "/10.Challenge Success";
                    temp = temp.Replace('.', '\n');
                }
                text.text = temp;
            }).AddTo(this);
    }
    void SetLock()
    {
        state = KnifeState.LOCK;
        lockObj.SetActive(true);
        unLockObj.SetActive(false);
        lockIcon.SetActive(true);
        icon.color = Color.black;
        transform.Find("Image").gameObject.SetActive(false);
    }
    void SetUnlock()
    {
        state = KnifeState.UNLOCK;
        lockObj.SetActive(false);
        unLockObj.SetActive(true);
        lockIcon.SetActive(false);
        unLockObj.GetComponent<Text>().text = "已获得";
        if(Util.SystemLanguage() == false)
        {
            unLockObj.GetComponent<Text>().text = "OWNED";
        }
        unLockObj.SetActive(true);
        transform.Find("Image").gameObject.SetActive(false);
        icon.color = Color.white;
    }
    void SetUsing()
    {
        // Here unLockObj ends up hidden, and the "Image" child marks the knife as in use.
        state = KnifeState.USING;
        lockObj.SetActive(false);
        unLockObj.SetActive(true);
        lockIcon.SetActive(false);
        unLockObj.SetActive(false);
        transform.Find("Image").gameObject.SetActive(true);
        icon.color = Color.white;
    }
    public void SelectKnife()
    {
        // Locked entries ignore the tap, while unlocked and in-use entries both proceed, so
        // reselecting the current knife just rewrites the same values.
        if (state != KnifeState.LOCK)
        {
            GetComponent<Button>().interactable = false;
            SoundManager.Instance.PlaySound(17, null);
            transform.localScale = Vector3.one;
            Sequence seq = DOTween.Sequence();
            seq.Append(transform.DOScale(1.1f, 0.2f).SetEase(Ease.Linear).SetLoops(2, LoopType.Yoyo));
            seq.AppendCallback(() =>
            {
                // Every sibling under the parent must carry a KnifeItem, otherwise GetComponent
                // returns null and this throws. Demoting first leaves at most one sibling stored
                // as 2.
                foreach(Transform t in transform.parent)
                {
                    if (t.GetComponent<KnifeItem>().state == KnifeState.USING)
                    {
                        t.GetComponent<KnifeItem>().state = KnifeState.UNLOCK;
                        PlayerPrefs.SetInt("knifeIndex" + t.GetComponent<KnifeItem>().knifeIndex + "state", 1);
                    }
                }
                state = KnifeState.USING;
                PlayerPrefs.SetInt("knifeIndex" + knifeIndex + "state", 2);
            // currKnifeIndex also indexes knifeSpriteList, so knifeIndex must lie within that
            // list.
            PlayerPrefs.SetInt("currKnifeIndex", knifeIndex);
            GameManager.Instance.knife.GetComponent<Image>().sprite = GameManager.Instance.knifeSpriteList[knifeIndex];
            GetComponent<Button>().interactable = true;
            });
        }
    }
    public void WatchVideo()
    {
        if (state == KnifeState.LOCK)
        {
            if(Application.internetReachability != NetworkReachability.NotReachable)
            {
                // The "scene" key is written before either ad source is checked, so it is set even
                // when no ad is shown.
                PlayerPrefs.SetString("scene", "knifewatch");
                // The CSJManager reward ad is preferred when it is loaded, and Unity Ads is the
                // fallback; when neither is ready nothing happens.
                if(GameManager.Instance.csj.GetComponent<CSJManager>().rewardAd != null)
                {
                    GameManager.Instance.csj.GetComponent<CSJManager>().ShowRewardAd();
                }
                else if (Advertisement.IsReady())
                {
                    UnityAdsScripte.Instance.ShowAd();
                }
            }else
            {
                print("弹出无网络对话框");
                if(Util.SystemLanguage() == false)
                {
                    GameManager.Instance.uiCanvas.GetComponent<UICanvas>().noconnectDialog.Find("NoNetBg/Text").GetComponent<Text>().text = "Network error";
                    GameManager.Instance.uiCanvas.GetComponent<UICanvas>().noconnectDialog.Find("NoNetBg/Text (1)").GetComponent<Text>().text = "Advertising load failed.Please try again later.";
                    GameManager.Instance.uiCanvas.GetComponent<UICanvas>().noconnectDialog.Find("NoNetBg/Text (2)").GetComponent<Text>().text = "Tips: Check whether the network is connected properly";
                    GameManager.Instance.uiCanvas.GetComponent<UICanvas>().noconnectDialog.Find("NoNetBg/BtnGo/Text").GetComponent<Text>().text = "OK";
                }
                GameManager.Instance.uiCanvas.GetComponent<UICanvas>().noconnectDialog.gameObject.SetActive(true);
                // The dialog's first child grows from its current scale to full size over 0.2 s
                // with OutBack.
                GameManager.Instance.uiCanvas.GetComponent<UICanvas>().noconnectDialog.GetChild(0).DOScale(Vector3.one, 0.2f).SetEase(Ease.OutBack);
            }
        }
    }
    public void BuyByCoin()
    {
        
        if(state == KnifeState.LOCK)
        {
            // The price is 1e10 coins, so a total of 1.5e10 leaves 5e9. The new total is saved and
            // the player text refreshed before the same knife swap SelectKnife does, here without
            // the animation.
            if (GameManager.Instance.totalCoin >= 1e10f)
            {
                GameManager.Instance.totalCoin -= 1e10f;
                PlayerPrefs.SetFloat("totalCoin", GameManager.Instance.totalCoin);
                GameManager.Instance.uiCanvas.GetComponent<UICanvas>().SetPlayerText();
                foreach (Transform t in transform.parent)
                {
                    if(t.GetComponent<KnifeItem>().state == KnifeState.USING)
                    {
                        t.GetComponent<KnifeItem>().state = KnifeState.UNLOCK;
                        PlayerPrefs.SetInt("knifeIndex" + t.GetComponent<KnifeItem>().knifeIndex + "state", 1);
                    }
                }
                state = KnifeState.USING;
                PlayerPrefs.SetInt("knifeIndex" + knifeIndex + "state", 2);
                PlayerPrefs.SetInt("currKnifeIndex", knifeIndex);
                GameManager.Instance.knife.GetComponent<Image>().sprite = GameManager.Instance.knifeSpriteList[knifeIndex];
            }
        }
    }
}
