/*
 * Trick popup whose animator and texts ScoreSystem fills in; it self-destructs after two seconds.
 */
using UnityEngine;
using UnityEngine.UI;

public class TrickScore : MonoBehaviour
{
    public Animator animator;
    public Text text;
    public Text description;

    // Use this for initialization
    void Start()
    {
        Destroy(gameObject, 2f);
    }
}
