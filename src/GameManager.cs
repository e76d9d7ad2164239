/*
 * Keeps one scene-wide instance that other scripts reach through Instance for the board, camera,
 * score and menus, and reports play sessions to analytics. A session starts in Start and ends in
 * ResetScene, ExitScene or on quit; each ending reports score and seconds played along with a
 * reason. ExitScene stops the radio, waits one real second, then loads scene 0 and fast-forwards
 * its intro.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameManager : MonoBehaviour
{
    private static GameManager _instance;

    public static GameManager Instance => _instance;

    [HideInInspector]
    public readonly int currentLevel = 1;

    [Header("Components")]
    public LongBoardControls longBoardCTRL;
    public CameraFollow camRig;
    public RoadGenerator roadGen;
    public ScoreSystem scoreSystem;
    public ResultsMenu resultsMenu;
    public CollectablesHUD collectablesHUD;
    public Leaderboard leaderboard;
    public PauseMenu pauseMenu;
    public MissionManagerHUD missionManagerHUD;
    public BabyRaccoonSystem babyRaccoon;

    [Header("Properties")]
    public bool isPaused;

    private float timePlayed;

    private void Awake()
    {
        // Make this object a singleton by destroying duplicates.
        if (_instance != null && _instance != this)
        {
            Destroy(gameObject);
            return;
        }
        _instance = this;
    }

    private void Start()
    {
        AudioService.Instance.Initialize();

        StartGameplay();
    }

    private void Update()
    {
        // Unscaled time keeps counting while the game is paused at time scale zero.
        timePlayed += Time.unscaledDeltaTime;
    }

    private void StartGameplay()
    {
        string radioMode = AudioService.Instance.isUsingRadio ? "radio_mode" : "original";
        UnityAnalyticsManager.Instance.ReportLevelStart(currentLevel, radioMode);
        timePlayed = 0;
    }

    private void EndGameplay(string reason)
    {
        // Score and time are rounded to whole numbers for the report.
        int earnedPoints = Mathf.RoundToInt(GameManager.Instance.scoreSystem.GetScore());
        int roundedTimePlayed = Mathf.RoundToInt(timePlayed);
        UnityAnalyticsManager.Instance.ReportLevelComplete(currentLevel, earnedPoints, roundedTimePlayed, reason);
        timePlayed = 0;
    }

    public void ResetScene()
    {
        EndGameplay("retry");

        SceneManager.LoadScene(1);
    }

    public void ExitScene()
    {
        EndGameplay("exit");
        StartCoroutine(C_ExitScene());
    }

    private void OnApplicationQuit()
    {
        EndGameplay("quit");
    }

    private IEnumerator C_ExitScene()
    {
        RadioService.Instance.StopRadio();
        AudioService.Instance.OnGameplaySceneExit();
        // Subscribed before loading so the handler runs for the start scene; it unsubscribes
        // itself on its first call.
        SceneManager.sceneLoaded += OnStartScreenFinishedLoading;
        // A realtime wait still finishes when exiting from a paused, zero time scale.
        yield return new WaitForSecondsRealtime(1.0f);
        SceneManager.LoadScene(0);
    }

    private void OnStartScreenFinishedLoading(Scene scene, LoadSceneMode mode)
    {
        SceneManager.sceneLoaded -= OnStartScreenFinishedLoading;

        // Fast forward the intro animation
        if (scene.name == "Start")
        {
            // Time scale carries across scene loads, so it is reset here.
            Time.timeScale = 1.0f;
            AudioService.Instance.OnStartSceneLoadedAfterExitingGameplay();
            FindObjectOfType<StartScreen>().GetComponent<Animator>().SetTrigger("FastIntro");
        }
    }
}
