/*
 * Score popup: BumpScore adds its points to the ScoreSystem total, and the object self-destructs
 * after two seconds.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScoreIncrease : MonoBehaviour
{
    public Text text;
    public float points;

    public void BumpScore()
    {
        GameManager.Instance.scoreSystem.BumpScore(points);
    }

    // Use this for initialization
    void Start()
    {
        Destroy(gameObject, 2f);
    }
}
