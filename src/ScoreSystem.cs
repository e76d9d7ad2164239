/*
 * Keeps the run score and turns tricks into popups. A timed trick runs from StartTrick to EndTrick
 * and builds points each frame. Ending it, unless cancelled, queues the result and reports drift
 * or air points to the current mission; instant rewards are queued directly. A coroutine started
 * in Start dequeues one trick per second, shows a trick popup and spawns a ScoreIncrease object,
 * whose BumpScore raises the total. MuteScores stops any running trick and, while true, makes
 * starts, ends, popups and per-frame updates do nothing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ScoreSystem : MonoBehaviour
{
    //Score settings
    private float minimumTrickScore = 10; //When instanting increase objects instead of a stream of small + ones
    private float tickMultiplier = 3; //How high does the score go, higher = higher score!

    //GameObject instance parent
    public GameObject trickScoreParent;
    public GameObject trickScorePrefab;
    public GameObject trickScoreInstantPrefab;

    public GameObject scoreIncreaseParent;
    public GameObject scoreIncreasePrefab;

    //Animators
    public Animator scoreAnimator;
    public Animator currentTrickAnimator;

    //Text
    public Text currentTrickScoreText;
    public Text currentScoreText; //simply the final score

    //Counter Audio
    public AudioSource counterAudioSource;
    public AudioSource trickCompleteAudioSource;
    public AnimationCurve counterPitchCurve;

    //Score
    private float _currentUpdateTrickScore; //If scoring, the current points from this trick
    private float _currentScore; //This is the established score
    private bool _isScoring;
    private float _currentTrickTime = 0;
    private string _currentTrickDescription;
    private bool _muteScores = false;

    /// <summary>
    /// Filled by AddTrickToQueue and drained only by C_UpdateTrickQueue, so queued tricks are shown
    /// in the order they finished.
    /// </summary>
    private Queue<Trick> trickQueue;

    // Use this for initialization
    void Start()
    {
        // The threshold is scaled once: 10 × 3 = 30. Tricks under 30 points get no popup and add
        // nothing to the total.
        minimumTrickScore *= tickMultiplier;

        trickQueue = new Queue<Trick>();
        StartCoroutine(C_UpdateTrickQueue());
    }
	
	public void StartTrick(string description = "")
    {
        if (_muteScores)
        {
            return;
        }

        // Starting while a trick runs ends that trick first, so its points are queued rather than
        // lost.
        if (_isScoring)
        {
            EndTrick(false);
        }

        _currentTrickDescription = description;
        _currentUpdateTrickScore = 0;
        _currentTrickTime = 0;
        _isScoring = true;
        currentTrickAnimator.SetBool("Scoring", true);

        if (!counterAudioSource.isPlaying)
        {
            counterAudioSource.Play();
        }
    }

    public void EndTrick(bool cancelTrick = false)
    {
        if (_muteScores)
        {
            return;
        }

        _isScoring = false;
        currentTrickAnimator.SetBool("Scoring", false);

        counterAudioSource.Stop();

        // A cancelled trick discards its points, but the scoring state and audio are still cleared
        // above.
        if (cancelTrick)
        {
            return;
        }

        float trickScore = _currentUpdateTrickScore;

        AddTrickToQueue(_currentTrickDescription, trickScore, TrickType.Normal);

        //MISSIONS
        Mission currentMission = GameManager.Instance.missionManagerHUD.GetCurrentMission();
        if (currentMission != null)
        {
            // Missions are routed by description, ignoring case: only "drift" and "air" count. A
            // drift at or above the target of a SingleDrift mission completes it in one update.
            // Any other drift adds its points as DriftTimeCount progress, cast to int, so 245.9
            // becomes 245.
            if (_currentTrickDescription.ToLower() == "drift")
            {
                //When score is MORE than the target, then immediatly complete a mission (for single driff task)
                if (trickScore >= currentMission.targetValue && currentMission.type == MissionType.SingleDrift)
                {
                    GameManager.Instance.missionManagerHUD.UpdateMissionProgress(MissionType.SingleDrift, currentMission.targetValue);
                }
                else
                {
                    //If it's a 'hold drift' for x amount of time, count it
                    GameManager.Instance.missionManagerHUD.UpdateMissionProgress(MissionType.DriftTimeCount, (int)trickScore);
                }
            }
            else if (_currentTrickDescription.ToLower() == "air")
            {
                //Else just keep track of the score earned in the air
                GameManager.Instance.missionManagerHUD.UpdateMissionProgress(MissionType.AirTimeCount, (int)trickScore);
            }
        }
    }

    /// <summary>
    /// This does not check the mute flag, but while muted the queue consumer drops both the popup
    /// and the points.
    /// </summary>
    public void InstantTrick(float points, string description) //For roulette and near miss, or any other instant kind of reward
    {
        AddTrickToQueue(description, points, TrickType.Instant);
    }

    public void BumpScore(float points)
    {
        scoreAnimator.SetTrigger("Bump");
        _currentScore += points;
        currentScoreText.text = string.Format("{0:n0}", _currentScore);
    }

    public float GetScore()
    {
        return _currentScore;
    }

    private void CreateScoreIncrease(float points)
    {
        if (_muteScores)
        {
            return;
        }

        if (points < minimumTrickScore)
        {
            return;
        }

        // The popup is parented under scoreIncreaseParent and then placed at its local origin.
        GameObject instance = Instantiate<GameObject>(scoreIncreasePrefab, Vector3.zero, Quaternion.identity, scoreIncreaseParent.transform);
        instance.transform.localPosition = Vector3.zero;
        ScoreIncrease script = instance.GetComponent<ScoreIncrease>();

        script.text.text = string.Format("{0:n0}", points);
        script.points = points;
    }

    // Update is called once per frame
    void Update()
    {
        if (_muteScores)
        {
            return;
        }

        if (_isScoring)
        {
            // Points grow at 100 × 3 = 300 per second of trick, so a 1.5 s drift gives 450.
            _currentUpdateTrickScore += 100 * Time.deltaTime * tickMultiplier;
            _currentTrickTime += Time.deltaTime;
            counterAudioSource.pitch = counterPitchCurve.Evaluate(_currentTrickTime);
            currentTrickScoreText.text = string.Format("{0:n0}", _currentUpdateTrickScore);
        }
    }

    private void AddTrickToQueue(string description, float score, TrickType type)
    {
        Trick trick = new Trick(description, score, type);
        trickQueue.Enqueue(trick);
    }

    private IEnumerator C_UpdateTrickQueue()
    {
        while(true)
        {
            // One trick is shown per second, so a backlog of three takes three seconds.
            // WaitForSeconds uses scaled time, so the queue stalls while timeScale is 0.
            if (trickQueue.Count > 0)
            {
                Trick trick = trickQueue.Dequeue();

                CreateTrickScoreFromQueue(trick);
                CreateScoreIncrease(trick.score);

                yield return new WaitForSeconds(1f);
            }
            else
            {
                yield return null;
            }
        }
    }

    //Pop ups of what trick was done
    private void CreateTrickScoreFromQueue(Trick trick)
    {
        if (_muteScores)
        {
            return;
        }

        // The same threshold as CreateScoreIncrease applies, so a small trick shows no popup
        // either.
        if (trick.score < minimumTrickScore)
        {
            return;
        }

        // Normal tricks use trickScorePrefab; any other type uses the instant prefab.
        GameObject prefab = trick.type == TrickType.Normal ? trickScorePrefab : trickScoreInstantPrefab;

        GameObject instance = Instantiate<GameObject>(prefab, Vector3.zero, Quaternion.identity, trickScoreParent.transform);
        instance.transform.localPosition = Vector3.zero;
        TrickScore script = instance.GetComponent<TrickScore>();

        script.text.text = string.Format("{0:n0}", trick.score);
        script.description.text = trick.description;

        script.animator.SetTrigger("Normal");

        trickCompleteAudioSource.Play();
    }

    /// <summary>
    /// Any running trick stops without queueing its points, whatever value is passed.
    /// </summary>
    public void MuteScores(bool value)
    {
        if (_isScoring)
        {
            _isScoring = false;
            currentTrickAnimator.SetBool("Scoring", false);
            counterAudioSource.Stop();
        }

        _muteScores = value;
    }
}

/// <summary>
/// Data record for one queued trick: its popup text, its points and which prefab shows it.
/// </summary>
public class Trick
{
    public string description;
    public float score;
    public TrickType type;

    public Trick(string _description, float _score, TrickType _type)
    {
        description = _description;
        score = _score;
        type = _type;
    }
}
