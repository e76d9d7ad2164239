/*
 * Shows the end-of-run results. OpenMenu animates the panel in and reads the score from
 * ScoreSystem. It compares that score with the local best kept in PlayerPrefs and builds the
 * leaderboard. Retry closes the circle transition and waits 0.7 s of real time. Then it unmutes
 * scores, hides the panel, notifies the audio service and resets the scene through GameManager.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ResultsMenu : MonoBehaviour
{
    //Objects
    public Text highScoreNumberText;
    public Text scoreNumberText;
    public GameObject newHighScoreGameObject;

    public Button retryButton;

    public Animator resultsMenuAnimator;
    public Animator circleTransitionAnimator;

    public CanvasGroup resultsMenuCanvasGroup;

    public Leaderboard leaderboard;

    // Use this for initialization
    void Start ()
    {
        // Unscaled time lets these animations play even if timeScale is 0 when results appear.
        foreach (Animator animator in GetComponentsInChildren<Animator>())
        {
            animator.updateMode = AnimatorUpdateMode.UnscaledTime;
        }
    }
	
	public void SetScores(float score)
    {
        newHighScoreGameObject.SetActive(false);
        float localHighScore = PlayerPrefs.GetFloat("LocalHighScore", 0);

        // Only a strictly higher score replaces the stored best, so an equal score shows no
        // new-high-score badge. Because the default is 0, any positive first score becomes the
        // best.
        if (score > localHighScore)
        {
            localHighScore = score;
            PlayerPrefs.SetFloat("LocalHighScore", localHighScore);
            newHighScoreGameObject.SetActive(true);

            // WebGL builds skip leaderboard submission; the local best is still saved.
            if (Application.platform != RuntimePlatform.WebGLPlayer)
            {
                GameManager.Instance.leaderboard.CheckToSubmitScore();
            }
        }

        highScoreNumberText.text = string.Format("{0:n0}", localHighScore);
        scoreNumberText.text = string.Format("{0:n0}", score);
    }

    public void OpenMenu()
    {
        resultsMenuAnimator.SetBool("Enabled", true);
        resultsMenuCanvasGroup.interactable = true;
        SetScores(GameManager.Instance.scoreSystem.GetScore());
        leaderboard.CreateLeaderboard();
    }

    public void SelectRetryButton()
    {
        leaderboard.leaderboardAnimator.SetBool("Enabled", true);

        // Clearing first forces a fresh selection, so navigation lands on the retry button.
        UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject(null);
        UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject(retryButton.gameObject);
    }

    public void OnRetry()
    {
        leaderboard.leaderboardAnimator.SetBool("Enabled", false);
        circleTransitionAnimator.SetBool("Closed", true);
        StartCoroutine(C_ResetScene());
    }

    private IEnumerator C_ResetScene()
    {
        // The realtime wait gives the transition time to close before the reset, whatever
        // timeScale is.
        yield return new WaitForSecondsRealtime(0.7f);

        // Scores are unmuted before the scene reset, so the new run can score.
        GameManager.Instance.scoreSystem.MuteScores(false);
        resultsMenuAnimator.SetBool("Enabled", false);
        resultsMenuCanvasGroup.interactable = false;
        AudioService.Instance.RetryButtonPressed();
        GameManager.Instance.ResetScene();
    }

    public void OnExit()
    {
        GameManager.Instance.ExitScene();
    }
}
