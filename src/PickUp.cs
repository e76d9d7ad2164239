/*
 * Handles a pickup touched by the player: it optionally advances the song, removes itself, spawns
 * an effect, awards points, counts tape toward missions and registers collectables.
 */
using UnityEngine;

public class PickUp : MonoBehaviour
{
    public bool changeSong;
    public int pointAmount;
    public string description;
    public bool collectable;
    
    public GameObject PickUpEffect;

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
            if (changeSong) AudioService.Instance.PlayNextSong();
            // Unity defers Destroy until the end of the frame, so the following lines still run
            // and can read this object's transform.
            Destroy(gameObject);
            if (PickUpEffect != null) Instantiate(PickUpEffect, transform.position, transform.rotation);
            if (pointAmount > 0)
            {
                GameManager.Instance.scoreSystem.InstantTrick(pointAmount, description);
                // Tape progress is counted only when points are awarded, and the match ignores
                // case.
                if (description.ToLower() == "tape")
                {
                    GameManager.Instance.missionManagerHUD.UpdateMissionProgress(MissionType.TapeCount, 1);
                }
            }
                
            if (collectable) GameManager.Instance.collectablesHUD.CollectPoints();
        }
            
    }
}
