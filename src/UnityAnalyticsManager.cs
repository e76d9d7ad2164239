/*
 * Singleton wrapper that sends level start and level complete events through Unity Analytics. It
 * attaches the game mode at start, and the score, seconds played and exit reason at completion.
 */
using UnityEngine;
using UnityEngine.Analytics;
using System.Collections.Generic;

public class UnityAnalyticsManager : MonoBehaviour {

    private static UnityAnalyticsManager _instance;
    
    public static UnityAnalyticsManager Instance
    {
        get { return _instance; }
    }

    void Awake()
    {
        // A duplicate destroys its GameObject, so reports always go through the first instance.
        if (_instance != null && _instance != this)
        {
            Destroy(gameObject);
        }
        else
        {
            _instance = this;
        }
    }

    public void ReportLevelStart(int index, string gameMode)
    {
        AnalyticsEvent.LevelStart(index, new Dictionary<string, object> { { "game_mode", gameMode } });
    }

    public void ReportLevelComplete(int index, int score, int secondsPlayed, string exitReason)
    {
        AnalyticsEvent.LevelComplete(index, new Dictionary<string, object> {
                    { "score", score },
                    { "seconds_played", secondsPlayed },
                    { "exit_reason", exitReason } });
    }
}
