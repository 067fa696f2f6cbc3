using UnityEngine;

public class SoundManager : MonoBehaviour
{
    public static SoundManager Instance;
    public AudioClip[] soundList;
    private AudioSource audioSource;
    private void Awake()
    {
        Instance = this;
        audioSource = GetComponent<AudioSource>();
    }
    /// <summary>
    /// Plays sound index of the list (17 is the button sound) on the given source, or on the
    /// manager's own source when it is null.
    /// </summary>
    public void PlaySound(int index, AudioSource source)
    {
        if (source == null)
            source = audioSource;
        source.clip = soundList[index];
        source.Play();
    }
}
