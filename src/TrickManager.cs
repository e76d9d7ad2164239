using UnityEngine;

/// <summary>
/// Empty component with no trick logic.
/// </summary>
public class TrickManager : MonoBehaviour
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
