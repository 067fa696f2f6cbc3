using DG.Tweening;
using UnityEngine;

public enum State { Start, Finish }

/// <summary>
/// A crop grows from Start to Finish (ripe) in growTime seconds; the knife harvests it when ripe.
/// </summary>
public class Crops : MonoBehaviour
{
    public State state;
    public float growTime = 5;
    private float growTimer;
    private void Update()
    {
        if (state == State.Start)
        {
            growTimer += Time.deltaTime;
            if (growTimer >= growTime)
            {
                growTimer = 0;
                state = State.Finish;
            }
        }
    }
    public void PlayHarvestEffect()
    {
        GameManager.Instance.knife.GetComponent<Knife>().cropSound.Play();
        transform.DOScale(1.2f, 0.1f).SetEase(Ease.Linear).SetLoops(2, LoopType.Yoyo);
    }
}
