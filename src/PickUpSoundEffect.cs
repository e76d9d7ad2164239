/*
 * Plays one randomly chosen clip at a random pitch between 0.7 and 1.3 as soon as it starts, then
 * destroys its own GameObject one second later.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PickUpSoundEffect : MonoBehaviour
{
    //Properties
    public List<AudioClip> audioClips;

    //Objects
    private AudioSource audioSource;

    // Use this for initialization
    void Start()
    {
        audioSource = GetComponent<AudioSource>();

        // The integer Range excludes the upper bound, so the index runs from 0 to Count - 1.
        audioSource.clip = audioClips[UnityEngine.Random.Range(0, audioClips.Count)];
        audioSource.pitch = UnityEngine.Random.Range(0.7f, 1.3f);
        audioSource.Play();

        Invoke("Destroy", 1);
    }

    void Destroy()
    {
        Destroy(gameObject);
    }
}
