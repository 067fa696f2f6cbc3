/*
 * Tracks a daily count of challenge chances, shown on the button as "n/3". Chances come from three
 * daily sources: the first login of a new day, reaching three watched videos, and a first
 * challenge success. Start compares the stored "offline" time with today and clears the day's
 * flags when the day has changed. It then arms one-shot per-frame watchers, and each one adds a
 * chance and saves it in "tzTimes". Tapping the button opens the challenge when a chance remains.
 * Otherwise it fills in a dialog that marks the claimed sources and pops it in.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UniRx;
using System;

public class JLTiaozhanBtn : MonoBehaviour
{
    [HideInInspector]
    public int tzTimes;
    /// <summary>
    /// Parsed from the "offline" preference, which this class never writes; it decides whether the
    /// current launch falls on a new day.
    /// </summary>
    public DateTime offlineTime;
    [HideInInspector]
    public int todayWatchTimes;
    public Transform dialog;
    private Button btn;
    private void Start()
    {
        btn = GetComponent<Button>();
        if(Util.SystemLanguage() == false)
        {
            transform.Find("Text (1)").GetComponent<Text>().text = "Free Rewards";
            transform.Find("Image (1)/Text").GetComponent<Text>().text = "CLAIM";
        }
        // With no stored time, a first launch counts as today's login: one chance is granted
        // directly and loginGet is set, so the login watcher does not add a second one.
        if (PlayerPrefs.GetString("offline", "") != "")
            offlineTime = DateTimeUtil.GetTime(PlayerPrefs.GetString("offline", ""));
        else
        {
            offlineTime = DateTime.Now;
            tzTimes = 1;
            PlayerPrefs.SetInt("tzTimes", tzTimes);
            PlayerPrefs.SetInt("loginGet", 1);
        }
        // Compares dates only, so a stored time from any earlier calendar day clears all per-day
        // flags and counters, e.g. yesterday 23:59 against today 00:01.
        if (offlineTime.Date < DateTime.Now.Date)
        {
            PlayerPrefs.SetInt("loginGet", 0);
            PlayerPrefs.SetInt("watchget", 0);
            PlayerPrefs.SetInt("tzget", 0);
            PlayerPrefs.SetInt("tzTimes", 0);
            PlayerPrefs.SetInt("todayWatchTimes", 0);
            PlayerPrefs.SetInt("firstTzSuccess", 0);
        }
        // First() ends each watcher after its first match, so each source adds at most one chance
        // per component lifetime, and AddTo disposes the watchers with this object; after a day
        // reset this one fires on the first frame.
        Observable.EveryUpdate()
            .Where(_ => offlineTime.Date < DateTime.Now.Date && PlayerPrefs.GetInt("loginGet", 0) == 0)
            .First()
            .Subscribe(_ =>
            {
                PlayerPrefs.SetInt("loginGet", 1);
                tzTimes = PlayerPrefs.GetInt("tzTimes");
                tzTimes++;
                PlayerPrefs.SetInt("tzTimes", tzTimes);
                SetText();
            }).AddTo(this);
        // Fires only when todayWatchTimes is exactly 3, a counter that is written outside this
        // class.
        Observable.EveryUpdate()
            .Where(_ => PlayerPrefs.GetInt("watchget", 0) == 0 && PlayerPrefs.GetInt("todayWatchTimes") == 3)
            .First()
            .Subscribe(_ =>
            {
                PlayerPrefs.SetInt("watchget", 1);
                tzTimes = PlayerPrefs.GetInt("tzTimes");
                tzTimes++;
                PlayerPrefs.SetInt("tzTimes", tzTimes);
                SetText();
            }).AddTo(this);
        Observable.EveryUpdate()
            .Where(_ => PlayerPrefs.GetInt("tzget", 0) == 0 && PlayerPrefs.GetInt("firstTzSuccess", 0) == 1)
            .First()
            .Subscribe(_ =>
            {
                PlayerPrefs.SetInt("tzget", 1);
                tzTimes = PlayerPrefs.GetInt("tzTimes");
                tzTimes++;
                PlayerPrefs.SetInt("tzTimes", tzTimes);
                SetText();
            }).AddTo(this);
        Init();
    }
    void SetText()
    {
        // The 3 is the fixed daily maximum shown on the label; tzTimes itself is not clamped here.
        this.GetComponentInChildren<Text>().text = tzTimes + "/" + 3;
    }
    public void Init()
    {
        tzTimes = PlayerPrefs.GetInt("tzTimes");
        SetText();
    }
    public void GotoNormalTiaozhan()
    {
        // Stays disabled through the press animation, two 0.15 s yoyo loops, to block repeated
        // taps; the callback re-enables it.
        btn.interactable = false;
        SoundManager.Instance.PlaySound(17, null);
        Sequence seq = DOTween.Sequence();
        seq.Append(transform.DOScale(0.8f, 0.15f).SetEase(Ease.Linear).SetLoops(2, LoopType.Yoyo));
        seq.AppendCallback(() =>
        {
            btn.interactable = true;
            if (PlayerPrefs.GetInt("tzTimes") > 0) {
                GameManager.Instance.uiCanvas.GetComponent<UICanvas>().ShowNormalTiaozhan();
            }
            else {
                if (Util.SystemLanguage() == false) {
                    dialog.Find("Bg/TitleText").GetComponent<Text>().text = "Free Reward Challenge";
                    dialog.Find("Bg/ContentText").GetComponent<Text>().text = "Out of chance? Don't worry!";
                    dialog.Find("Bg/Items/Text1").GetComponent<Text>().text = "Watched 3 videos a day";
                    dialog.Find("Bg/Items/Text2").GetComponent<Text>().text = "First time enter the game";
                    dialog.Find("Bg/Items/Text3").GetComponent<Text>().text = "Completed Free Reward Challenge";
                    dialog.Find("Bg/OkBtn/Text").GetComponent<Text>().text = "OK";
                    dialog.Find("Bg/Text").GetComponent<Text>().text = "3 chances top everyday";
                }
                // Each claimed source is dimmed to alpha 120 of 255 and shows its check image;
                // unclaimed rows are left as the dialog already has them.
                if (PlayerPrefs.GetInt("watchget", 0) == 1)
                {
                    Color32 tempColor = dialog.Find("Bg/Items/Text1").GetComponent<Text>().color;
                    tempColor.a = 120;
                    dialog.Find("Bg/Items/Text1").GetComponent<Text>().color = tempColor;
                    dialog.Find("Bg/Items/Text1/Image").gameObject.SetActive(true);
                }
                if (PlayerPrefs.GetInt("loginGet", 0) == 1)
                {
                    Color32 tempColor = dialog.Find("Bg/Items/Text2").GetComponent<Text>().color;
                    tempColor.a = 120;
                    dialog.Find("Bg/Items/Text2").GetComponent<Text>().color = tempColor;
                    dialog.Find("Bg/Items/Text2/Image").gameObject.SetActive(true);
                }
                if (PlayerPrefs.GetInt("tzget", 0) == 1)
                {
                    Color32 tempColor = dialog.Find("Bg/Items/Text3").GetComponent<Text>().color;
                    tempColor.a = 120;
                    dialog.Find("Bg/Items/Text3").GetComponent<Text>().color = tempColor;
                    dialog.Find("Bg/Items/Text3/Image").gameObject.SetActive(true);
                }
                // The message changes to say nothing is left today only when all three sources are
                // claimed.
                if(PlayerPrefs.GetInt("watchget", 0) == 1 && PlayerPrefs.GetInt("loginGet", 0) == 1 && PlayerPrefs.GetInt("tzget", 0) == 1)
                {
                    dialog.Find("Bg/ContentText").GetComponent<Text>().text = "次数领完了，等明天再来吧！";
                    if (Util.SystemLanguage() == false) {
                        dialog.Find("Bg/ContentText").GetComponent<Text>().text = "Out of chance, Come back tomorrow";
                    }
                }
                    // Bg is zeroed before activation so the OutBack tween grows it from nothing.
                    dialog.Find("Bg").localScale = Vector3.zero;
                dialog.gameObject.SetActive(true);
                dialog.Find("Bg").DOScale(Vector3.one, 0.3f).SetEase(Ease.OutBack);
            }
        });
    }
    public void CloseDialog(Transform target)
    {
        target.GetComponent<Button>().interactable = false;
        SoundManager.Instance.PlaySound(17, null);
        Sequence seq = DOTween.Sequence();
        seq.Append(target.DOScale(1.1f, 0.15f).SetEase(Ease.Linear).SetLoops(2, LoopType.Yoyo));
        seq.AppendCallback(() =>
        {
            // Resetting Bg here keeps the next opening animation starting from zero.
            dialog.Find("Bg").localScale = Vector3.zero;
            dialog.gameObject.SetActive(false);
            target.GetComponent<Button>().interactable = true;
        });
    }
    public void JLPanelClickClose()
    {
        // Closes at once, with no button pulse or sound.
        dialog.Find("Bg").localScale = Vector3.zero;
        dialog.gameObject.SetActive(false);
    }
}
