/*
 * Singleton that drives streamed radio through a SimplePlayer and plays tape sound effects on its
 * own AudioSource. A song change mutes the stream, plays the tape intro, then starts or advances
 * the player and loops tape noise. When the player reports that audio has started, the stream is
 * unmuted, the noise stops and a post-processing profile is swapped in. Record changes send "Title
 * - Artist" to the BGM notification. Initialize sets _firstSong, C_PlayNextSong reads it to choose
 * Play or Next, and ChangeColors clears it.
 */
using Crosstales.Radio;
using Crosstales.Radio.Model;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RadioService : MonoBehaviour
{
    private static RadioService _instance;

    public AudioClip tapeChangeClipIntro;
    public AudioClip tapeNoiseLoopClip;

    public SimplePlayer simplePlayer;
    public AudioSource audioSource;

    public BGMNotification bgmNotification;

    //Post proecessing profile
    public GameObject[] postProcessingProfiles;
    private bool _firstSong = true;
    private int lastPostProIndex = 0;

    public static RadioService Instance
    {
        get { return _instance; }
    }

    void Awake()
    {
        // A second instance destroys its whole GameObject and leaves the first one as Instance.
        if (_instance != null && _instance != this)
        {
            Destroy(gameObject);
        }
        else
        {
            _instance = this;
        }
    }

    private void OnEnable()
    {
        // Events are subscribed in OnEnable and removed in OnDisable, so a disabled or destroyed
        // service no longer receives player callbacks.
        simplePlayer.OnAudioStart += OnAudioHasStarted;
        simplePlayer.OnRecordChange += OnRecordChange;
    }

    private void OnDisable()
    {
        simplePlayer.OnAudioStart -= OnAudioHasStarted;
        simplePlayer.OnRecordChange -= OnRecordChange;
    }

    public void Initialize()
    {
        _firstSong = true;

        // With radio mode off, Initialize only resets the first-song flag and nothing plays.
        if (AudioService.Instance.isUsingRadio)
        {
            PlayNextSong();
        }
    }

    public void StopRadio()
    {
        simplePlayer.Stop();
    }

    public void PlayNextSong()
    {
        StartCoroutine(C_PlayNextSong());
    }

    private void OnAudioHasStarted(RadioStation service)
    {
        simplePlayer.Source.mute = false;
        ChangeColors();
        audioSource.Stop();
    }

    private void OnRecordChange(RadioStation station, RecordInfo newRecord)
    {
        string songName = newRecord.Title + " - " + newRecord.Artist;
        bgmNotification.UpdateSongName(songName);
    }

    private IEnumerator C_PlayNextSong()
    {
        simplePlayer.Source.mute = true;

        audioSource.clip = tapeChangeClipIntro;
        audioSource.Play();

        // The realtime wait lets the tape intro finish even while timeScale is 0.
        yield return new WaitForSecondsRealtime(tapeChangeClipIntro.length);

        if (_firstSong)
        {
            simplePlayer.Play();
        }
        else
        {
            simplePlayer.Next();
        }

        audioSource.clip = tapeNoiseLoopClip;
        audioSource.loop = true;
        audioSource.Play();
    }

    public void ChangeColors()
    {
        //Post processing profile swap
        foreach (GameObject ppvProfile in postProcessingProfiles)
        {
            ppvProfile.SetActive(false);
        }

        var rand = UnityEngine.Random.Range(0, postProcessingProfiles.Length);

        //Ensure it's different from last time
        while(rand == lastPostProIndex && postProcessingProfiles.Length > 1)
        {
            rand = UnityEngine.Random.Range(0, postProcessingProfiles.Length);
        }

        // The first song always uses profile 0. With 4 profiles, the random pick is discarded and
        // 0 is stored as the last index, so the next song picks from 1 to 3.
        rand = _firstSong ? 0 : rand;
        _firstSong = false;

        postProcessingProfiles[rand].SetActive(true);
        lastPostProIndex = rand;
    }
}
