/*
 * Each PlayRandom call plays a random clip from the list at a random pitch and volume within the
 * set ranges. It returns without playing if the list is null or empty.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class RandomAudioSource : MonoBehaviour
{
    public float minPitch = 1;
    public float maxPitch = 1;

    public float minVolume = 1;
    public float maxVolume = 1;

    public List<AudioClip> audioClips;
    private AudioSource _audioSource;

    void Awake()
    {
        _audioSource = GetComponent<AudioSource>();
    }

    public void PlayRandom()
    {
        if (audioClips == null || audioClips.Count <= 0)
        {
            return;
        }

        AudioClip clip = audioClips[UnityEngine.Random.Range(0, audioClips.Count)];
        // The float Range includes both ends, so equal bounds, such as the default 1 and 1, always
        // give exactly that value.
        float pitch = UnityEngine.Random.Range(minPitch, maxPitch);
        float volume = UnityEngine.Random.Range(minVolume, maxVolume);

        _audioSource.pitch = pitch;
        _audioSource.volume = volume;
        _audioSource.clip = clip;
        _audioSource.Play();
    }
}
