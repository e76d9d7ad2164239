/*
 * Tracks whether the player carries a kit. Collecting sets this flag and the road generator's
 * HasBabyRaccoon, then shows the carried model 0.2 s later. Dropping off pays 5000 points and
 * mission progress only if a kit was held, then clears both flags and hides the model.
 */
using UnityEngine;

public class BabyRaccoonSystem : MonoBehaviour {


    public GameObject babyBackRaccoon;

    private bool HasBaby;

	// Use this for initialization
	void Start () 
    {
	
	}
	
	// Update is called once per frame
	void Update () 
    {
        
	}

    public void CollectBabyRaccoon()
    {
        // Invoke finds TurnOnKit by its name string, so renaming that method stops the carried
        // model from appearing.
        Invoke("TurnOnKit", 0.2f);
        GameManager.Instance.roadGen.HasBabyRaccoon = true;
        HasBaby = true;        
    }



    void TurnOnKit()
    {  
        babyBackRaccoon.SetActive(true);
    }

    public void DropoffBabyRaccoon()
    {
        if(HasBaby){
            GameManager.Instance.scoreSystem.InstantTrick(5000, "Kit Saved!");
            GameManager.Instance.missionManagerHUD.UpdateMissionProgress(MissionType.RescueKitCount, 1);
        }

        babyBackRaccoon.SetActive(false);
        HasBaby = false;
        GameManager.Instance.roadGen.HasBabyRaccoon = false;
       
    }
}
