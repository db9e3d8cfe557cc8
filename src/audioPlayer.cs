using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class audioPlayer : MonoBehaviour
{
    /// <summary>
    /// 0 tackle and drink, 1 shoot and boost, 2-3 stun, 5 pick-up.
    /// </summary>
    public AudioClip[] clips;

    private AudioSource source;

    void Start()
    {
        source = GetComponent<AudioSource>();
    }

    /// <summary>
    /// Pitch 1 and the volume are each moved at random by up to their spread. Over the current
    /// sound, the clip plays as a one-shot; otherwise it takes the source's place.
    /// </summary>
    public void playSound(int index, bool overCurrent, float volume, float pitchSpread, float volumeSpread)
    {
        source.pitch = 1 + Random.Range(-pitchSpread, pitchSpread);
        float randomVolume = volume + Random.Range(-volumeSpread, volumeSpread);

        if (overCurrent)
        {
            source.PlayOneShot(clips[index], randomVolume);
        }
        else
        {
            source.clip = clips[index];
            source.volume = randomVolume;
            source.Play();
        }
    }
}
