using UnityEngine;

/// <summary>
/// Pickup zone. On player contact it hides the raccoon, plays the poof and marks the kit as
/// collected.
/// </summary>
public class BabyRaccoonPickUp : MonoBehaviour {

    public GameObject raccoon;
    public GameObject poofParticles;
    

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    void OnTriggerEnter(Collider other)
    {
        // Nothing turns the zone off, so touching it again collects the kit again.
        if (other.gameObject.tag == "Player")
        {
            raccoon.SetActive(false);
            poofParticles.SetActive(true);
            GameManager.Instance.babyRaccoon.CollectBabyRaccoon();
        }
    }
}
