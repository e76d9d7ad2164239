using UnityEngine;

public class SegmentStartTrigger : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// Disabled after the first hit so one segment extends the road only once.
    /// </summary>
    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.tag == "Player")
        {
            GameManager.Instance.roadGen.UpdateRoad();
            gameObject.SetActive(false);
        }
    }
}
