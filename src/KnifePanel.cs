/*
 * Opens and closes a panel whose first child is the animated content; the tapped button pulses
 * first and stays non-interactable until the pulse ends.
 */
using UnityEngine;
using I2.Loc;
using UnityEngine.UI;
using DG.Tweening;


public class KnifePanel : MonoBehaviour
{
    public void CloseDialogPanel(Transform target)
    {
        target.GetComponent<Button>().interactable = false;
        SoundManager.Instance.PlaySound(17, null);
        Sequence seq = DOTween.Sequence();
        seq.Append(target.DOScale(1.1f, 0.2f).SetEase(Ease.Linear).SetLoops(2, LoopType.Yoyo));
        seq.AppendCallback(() =>
        {
            transform.gameObject.SetActive(false);
            // The child scale is reset both on close and before opening, so each opening grows
            // from zero.
            transform.GetChild(0).localScale = Vector3.zero;
            target.GetComponent<Button>().interactable = true;
        });
    }
    public void OpenKnifePanel(Transform target)
    {
        SoundManager.Instance.PlaySound(17, null);
        target.GetComponent<Button>().interactable = false;
        transform.GetChild(0).localScale = Vector3.zero;
        Sequence seq = DOTween.Sequence();
        seq.Append(target.DOScale(1.1f, 0.2f).SetEase(Ease.Linear).SetLoops(2, LoopType.Yoyo));
        seq.AppendCallback(() =>
        {
            transform.gameObject.SetActive(true);
            transform.GetChild(0).DOScale(Vector3.one, 0.3f).SetEase(Ease.OutBack);
        // The button is re-enabled as soon as the pulse ends, while the 0.3 s pop-in may still be
        // running.
        target.GetComponent<Button>().interactable = true;
        });
    }
    public void KnifePanelClickClose()
    {
        // Closes at once with no sound or pulse, and resets the child scale the same way as the
        // animated close.
        transform.gameObject.SetActive(false);
        transform.GetChild(0).localScale = Vector3.zero;
    }
}
