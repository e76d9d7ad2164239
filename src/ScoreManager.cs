using UnityEngine;

/// <summary>
/// Empty component; scoring goes through GameManager's scoreSystem.
/// </summary>
public class ScoreManager : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
