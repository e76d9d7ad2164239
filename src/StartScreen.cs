/*
 * Runs the title screen. It has start, options and audio-mode menus plus a how-to-play panel, each
 * shown or hidden through CanvasGroup alpha, interactable and raycast flags. Switching menus moves
 * the event-system selection to the new menu's first control. Start begins the music after half a
 * second of real time and restores saved slider values. Choosing a mode sets
 * AudioService.isUsingRadio, closes the circle transition, fades the music over about two seconds
 * and loads scene 1. Volume sliders write both to the mixer and to PlayerPrefs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class StartScreen : MonoBehaviour
{
    public CanvasGroup startMenuButtonsCanvasGroup;
    public CanvasGroup optionsMenuButtonsCanvasGroup;
    public CanvasGroup audioModeMenuButtonsCanvasGroup;
    public CanvasGroup howToPlayCanvasGroup;

    public GameObject firstSelectedGameObject;
    public GameObject optionsMenuFirstSelectedGameObject;
    public GameObject audioModeMenuFirstSelectedGameObject;

    public AudioMixer audioMixer;

    public Slider musicVolumeSlider;
    public Slider sfxVolumeSlider;
    public AudioSource sfxTestAudioSource;

    public Animator circleTransitionAnimator;

    public AudioSource musicAudioSource;

    public Animator howToPlayAnimator;

    public AudioSource sfxClickAudioSource;

    private bool _howToPlayIsOpen = false;
    /// <summary>
    /// Unscaled seconds before the next page flip is allowed. The countdown runs only while the
    /// panel is open, so the first flip after the first opening waits half a second.
    /// </summary>
    private float _howToPlayInputCooldown = .5f;

    // Use this for initialization
    void Start ()
    {
        StartCoroutine(C_Start());

        // Saved volumes default to 0 dB when nothing has been stored.
        float SaveBGMVolume = PlayerPrefs.GetFloat("BGMVolume", 0);
        musicVolumeSlider.value = SaveBGMVolume;

        float SaveSFXVolume = PlayerPrefs.GetFloat("SFXVolume", 0);
        sfxVolumeSlider.value = SaveSFXVolume;
    }

    private void Update()
    {
        if (_howToPlayIsOpen)
        {
            _howToPlayInputCooldown -= Time.unscaledDeltaTime;

            // Cancel makes the panel transparent and gives input back to the start buttons.
            if (Input.GetButtonDown("Cancel"))
            {
                sfxClickAudioSource.Play();
                startMenuButtonsCanvasGroup.interactable = true;
                howToPlayCanvasGroup.alpha = 0;
                _howToPlayIsOpen = false;
            }

            //Switchings
            if (Input.GetAxis("Horizontal") < -0.9f && _howToPlayInputCooldown <= 0)
            {
                sfxClickAudioSource.Play();
                _howToPlayInputCooldown = 0.3f;
                howToPlayAnimator.SetTrigger("Back");
            }

            if (Input.GetAxis("Horizontal") > 0.9f && _howToPlayInputCooldown <= 0)
            {
                sfxClickAudioSource.Play();
                _howToPlayInputCooldown = 0.3f;
                howToPlayAnimator.SetTrigger("Next");
            }
        }
    }

    private IEnumerator C_Start()
    {
        yield return new WaitForSecondsRealtime(0.5f);

        musicAudioSource.Play();
    }

    public void OnIntroFinished()
    {
        startMenuButtonsCanvasGroup.blocksRaycasts = true;
        startMenuButtonsCanvasGroup.interactable = true;

        EventSystem.current.SetSelectedGameObject(null);
        EventSystem.current.SetSelectedGameObject(firstSelectedGameObject);
    }

    public void OnStartPressed()
    {
        // WebGL builds skip the audio-mode menu and start directly in original mode.
        if (AudioService.Instance.webGLVersion)
        {
            AudioService.Instance.isUsingRadio = false;
            OnOriginalMode();
            return;
        }

        EventSystem.current.SetSelectedGameObject(null);

         startMenuButtonsCanvasGroup.blocksRaycasts = false;
         startMenuButtonsCanvasGroup.interactable = false;
         startMenuButtonsCanvasGroup.alpha = 0;

         audioModeMenuButtonsCanvasGroup.blocksRaycasts = true;
         audioModeMenuButtonsCanvasGroup.interactable = true;
         audioModeMenuButtonsCanvasGroup.alpha = 1;

         EventSystem.current.SetSelectedGameObject(audioModeMenuFirstSelectedGameObject);
     }
     
     public void OnHowToPlayPressed()
     {
        startMenuButtonsCanvasGroup.interactable = false;
        howToPlayCanvasGroup.alpha = 1;
        _howToPlayIsOpen = true;
    }

    private IEnumerator C_StartGame()
    {
        circleTransitionAnimator.SetBool("Closed", true);

        // i grows by half the unscaled frame time, so the fade takes about two seconds whatever
        // timeScale is. At 60 fps, volume drops by about 0.0083 per frame.
        for (float i = 0; i <= 1; i += (Time.unscaledDeltaTime / 2))
        {
            musicAudioSource.volume = (1 - i);
            yield return null;
        }
        // The loop can stop with volume slightly above 0, so it is set to exactly 0 here.
        musicAudioSource.volume = 0;

        // The scene is loaded by build index 1.
        SceneManager.LoadScene(1);
    }
    
    public void OnRadioMode()
    {
        AudioService.Instance.isUsingRadio = true;
        StartCoroutine(C_StartGame());

    }

    public void OnOriginalMode()
    {
        AudioService.Instance.isUsingRadio = false;
        StartCoroutine(C_StartGame());
    }

    public void OnOptions()
     {
         EventSystem.current.SetSelectedGameObject(null);

         startMenuButtonsCanvasGroup.blocksRaycasts = false;
         startMenuButtonsCanvasGroup.interactable = false;
         startMenuButtonsCanvasGroup.alpha = 0;

         optionsMenuButtonsCanvasGroup.blocksRaycasts = true;
         optionsMenuButtonsCanvasGroup.interactable = true;
         optionsMenuButtonsCanvasGroup.alpha = 1;

         EventSystem.current.SetSelectedGameObject(optionsMenuFirstSelectedGameObject);

         // The test source is unmuted so that SFX slider changes in this menu can be heard.
         sfxTestAudioSource.mute = false;
     }

     public void OnBack()
     {
         EventSystem.current.SetSelectedGameObject(null);

         startMenuButtonsCanvasGroup.blocksRaycasts = true;
         startMenuButtonsCanvasGroup.interactable = true;
         startMenuButtonsCanvasGroup.alpha = 1;

         optionsMenuButtonsCanvasGroup.blocksRaycasts = false;
         optionsMenuButtonsCanvasGroup.interactable = false;
         optionsMenuButtonsCanvasGroup.alpha = 0;

         EventSystem.current.SetSelectedGameObject(firstSelectedGameObject);
     }

     public void OnExit()
     {
         StartCoroutine(C_OnExit());
     }

    private IEnumerator C_OnExit()
    {
        // On WebGL the coroutine ends at once, so exiting does nothing there.
        if (Application.platform != RuntimePlatform.WebGLPlayer)
        {
            circleTransitionAnimator.SetBool("Closed", true);

            for (float i = 0; i <= 1; i += (Time.unscaledDeltaTime / 2))
            {
                musicAudioSource.volume = (1 - i);
                yield return null;
            }
            musicAudioSource.volume = 0;

            Application.Quit();
        }
    }

    public void OnBGMSliderChange()
    {
        float SliderVolume = musicVolumeSlider.value;

        // Slider values are mixer decibels. At or below -40 they snap to -80, the mixer's lowest
        // level, so the bottom of the slider acts as mute. The snapped value is also the one
        // saved.
        if (SliderVolume <= -40)
        {
            SliderVolume = -80;
        }

        audioMixer.SetFloat("BGMVolume", SliderVolume);
        PlayerPrefs.SetFloat("BGMVolume", SliderVolume);
    }

    public void OnSFXSliderChange()
    {
        float SliderVolume = sfxVolumeSlider.value;

        if (SliderVolume <= -40)
        {
            SliderVolume = -80;
        }

        audioMixer.SetFloat("SFXVolume", SliderVolume);
        PlayerPrefs.SetFloat("SFXVolume", SliderVolume);

        // The test clip plays on every change, so the new SFX level can be heard.
        sfxTestAudioSource.Play();
    }
}
