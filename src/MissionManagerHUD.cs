/*
 * Runs one mission at a time, picked at random from possibleMissions, and shows it through
 * ObjectiveNotification. Progress events count only when their MissionType matches the current
 * mission. Reaching the target awards the mission's points as an instant trick and clears it.
 * Calling StartMission during a mission dismisses the notification, waits one real second and then
 * makes a fresh random pick, which may be the same mission.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class MissionManagerHUD : MonoBehaviour
{
    public List<Mission> possibleMissions;
    public ObjectiveNotification objectiveNotification;

	Mission currentMission;
	bool currentlyOnAMission = false;

    public void StartMission()
	{
		if(currentlyOnAMission)
		{
			StartCoroutine(C_SwitchMissions());
			return;
		}

		// The Mission object from the list is reused, so its progress is reset here; the int
		// Random.Range never returns Count.
		currentMission = possibleMissions[Random.Range(0, possibleMissions.Count)];
		currentMission.currentValue = 0;
		currentMission.isComplete = false;
		currentlyOnAMission = true;
		objectiveNotification.EnableNotification(currentMission);
	}

	public void UpdateMissionProgress(MissionType type, int count)
	{
		// Events arriving between missions or during the one-second switch are ignored.
		if(!currentlyOnAMission || currentMission == null || currentMission.type != type)
		{
			return;
		}

		currentMission.IncreaseMissionCurrentValue(count);
		objectiveNotification.UpdateNotificationProgress(currentMission);

		if(currentMission.isComplete)
		{
			EndMission();
		}
	}

	public Mission GetCurrentMission()
	{
		return currentMission;
	}

	private void EndMission()
	{
		GameManager.Instance.scoreSystem.InstantTrick(currentMission.pointsRewardAmount, "OBJECTIVE COMPLETE");
		currentlyOnAMission = false;
		currentMission = null;
	}

	IEnumerator C_SwitchMissions()
	{
		objectiveNotification.DismissNotification();
		currentlyOnAMission = false;
		currentMission = null;

		yield return new WaitForSecondsRealtime(1f);

		StartMission();
	}
}

[System.Serializable]
public class Mission
{
	public MissionType type;
	public int targetValue;
	public string descriptionFormat;
	public int pointsRewardAmount;

	[HideInInspector]
	public int currentValue;
	[HideInInspector]
	public bool isComplete;

	public Mission(MissionType type, int targetValue)
	{
		this.type = type;
		this.targetValue = targetValue;
	}

	public void IncreaseMissionCurrentValue(int value)
	{
		currentValue += value;

		// Completion latches once currentValue reaches targetValue; with a target of 5 and steps
		// of 2, it completes at 6.
		if(currentValue >= targetValue)
		{
			isComplete = true;
		}
	}
}
