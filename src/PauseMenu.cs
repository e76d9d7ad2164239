/*
 * Pauses and resumes play. The Pause input or a UI call shows this menu, pauses the audio service,
 * starts the tape noise, sets Time.timeScale to 0 and sets GameManager.isPaused. Continue, retry
 * and exit undo this state or hand control to GameManager. Menus are shown and hidden through
 * CanvasGroup alpha, interactable and raycast flags rather than by deactivating objects.
 */
using UnityEngine;
using UnityEngine.UI;

public class PauseMenu : MonoBehaviour
{
    //Objects
    public Text highScoreNumberText;

    public CanvasGroup canvasGroup;
    public Button continueButton;

    public AudioSource pauseTapeClickAudioSource;
    public AudioSource pauseTapeNoiseAudioSource;
    public AudioSource scoreCounterAudioSource;

    // Use this for initialization
    void Start()
    {
        // n0 prints the stored best with group separators and no decimals, rounding the float; 0
        // is used when nothing has been saved.
        highScoreNumberText.text = string.Format("{0:n0}", PlayerPrefs.GetFloat("LocalHighScore", 0));

        foreach (Animator animator in GetComponentsInChildren<Animator>())
        {
            // Unscaled time keeps these animations running while timeScale is 0 during a pause.
            animator.updateMode = AnimatorUpdateMode.UnscaledTime;
        }
    }

    private void FixedUpdate()
    {
        // Holding the axis calls Pause on each physics step only until timeScale reaches 0,
        // because Unity then stops running FixedUpdate.
        if (Input.GetAxis("Pause") >= 1)
        {
            Pause();
        }
    }

    public void Pause()
    {
        SetMenuStateActive(true);

        // Clearing the selection first forces a fresh selection, so pad or keyboard navigation
        // starts on the continue button.
        UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject(null);
        UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject(continueButton.gameObject);

        GameManager.Instance.isPaused = true;
    }

    public void OnContinue()
    {
        SetMenuStateActive(false);

        GameManager.Instance.isPaused = false;
    }

    public void OnRetry()
    {
        // Time and audio are restored before ResetScene runs, so the reset scene does not start
        // frozen at timeScale 0.
        SetMenuStateActive(false);
        GameManager.Instance.ResetScene();
        GameManager.Instance.isPaused = false;
    }

    public void HideGeneralCanvas(bool active)
    {
        // Passing true shows the general canvas and lets it take clicks; passing false makes it
        // invisible and lets clicks pass through.
        UIManager.Instance.generalCanvasGroup.alpha = active ? 1f : 0f;
        UIManager.Instance.generalCanvasGroup.interactable = active;
        UIManager.Instance.generalCanvasGroup.blocksRaycasts = active;
    }

    public void OnExit()
    {
        GameManager.Instance.ExitScene();
    }

    private void SetMenuStateActive(bool active)
    {
        AudioService.Instance.Pause(active);

        if (active)
        {
            pauseTapeNoiseAudioSource.Play();
            scoreCounterAudioSource.Stop();
        }
        else
        {
            pauseTapeNoiseAudioSource.Stop();
        }

        // Scaled time stops at 0, which freezes gameplay, physics steps and scaled waits until the
        // menu closes.
        Time.timeScale = active ? 0 : 1f;

        canvasGroup.alpha = active ? 1f : 0f;
        canvasGroup.interactable = active;
        canvasGroup.blocksRaycasts = active;
    }
}
