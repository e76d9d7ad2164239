using UnityEngine;

/// <summary>
/// Drop-off zone. Any player contact calls the drop-off, which only pays out while a kit is being
/// carried.
/// </summary>
public class BabyRaccoonDropOff : MonoBehaviour 
{

    // Use this for initialization
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {

    }

    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.tag == "Player")
        {

            GameManager.Instance.babyRaccoon.DropoffBabyRaccoon();
        }
    }


}
