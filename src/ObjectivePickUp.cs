/*
 * When an object tagged Player enters the trigger, removes the pick-up, spawns the optional effect
 * in its place and starts a mission.
 */
using UnityEngine;

public class ObjectivePickUp : MonoBehaviour
{
    public GameObject pickUpEffect;

    private void OnTriggerEnter(Collider other)
    {
        if(other.gameObject.tag == "Player")
        {
            Destroy(gameObject);

            if (pickUpEffect != null)
            {
                Instantiate(pickUpEffect, transform.position, transform.rotation);
            }
            
            GameManager.Instance.missionManagerHUD.StartMission();
        }
    }
}
