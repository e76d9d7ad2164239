/*
 * Singleton exposing the shared general CanvasGroup. A later duplicate destroys its own GameObject
 * in Awake, so the first instance stays in Instance.
 */
using UnityEngine;

public class UIManager : MonoBehaviour {

    private static UIManager _instance;
    public CanvasGroup generalCanvasGroup;

    public static UIManager Instance
    {
        get { return _instance; }
    }

    void Awake()
    {
        if (_instance != null && _instance != this)
        {
            Destroy(gameObject);
        }
        else
        {
            _instance = this;
        }
    }
}
