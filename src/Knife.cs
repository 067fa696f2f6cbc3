/*
 * Harvests a crop when this object's 2D trigger overlaps a Crops in the Finish state, and on wake
 * loads the first crop sound clip.
 */
using UnityEngine;

public class Knife : MonoBehaviour
{
    public AudioClip[] cropsSoundList;
    public AudioSource cropSound;
    public string sname;
    private void Awake()
    {
        cropSound = GetComponent<AudioSource>();
        if (cropsSoundList != null && cropsSoundList.Length > 0)
            cropSound.clip = cropsSoundList[0];
    }
    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.GetComponent<Crops>() != null)
        {
            if (collision.GetComponent<Crops>().state == State.Finish)
            {
                // Switching to Start before the effect means later overlaps with the same crop do
                // nothing until it reaches Finish again.
                collision.GetComponent<Crops>().state = State.Start;
                collision.GetComponent<Crops>().PlayHarvestEffect();
            }
        }
    }
}
