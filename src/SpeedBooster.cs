using UnityEngine;

public class SpeedBooster : MonoBehaviour
{
    public float speed = 50f;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.tag == "Player")
        {
            // Replaces the velocity instead of adding to it, so current speed and direction are
            // discarded.
            GameManager.Instance.longBoardCTRL.RB.velocity = transform.forward * speed;
            
        }
    }
}
