using UnityEngine;

/// <summary>
/// endPosition supplies the position and rotation where the next segment is placed.
/// </summary>
public class RoadSegment : MonoBehaviour
{
    public GameObject endPosition;

    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
