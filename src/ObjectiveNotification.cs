/*
 * Drives a mission notification's animator and texts: it shows a mission, refreshes its progress,
 * and hides itself one second after completion.
 */
using UnityEngine;
using UnityEngine.UI;

public class ObjectiveNotification : MonoBehaviour
{
    public Animator animator;
    public Text objectiveDescriptionText;
    public Text objectiveRewardText;

    public void EnableNotification(Mission mission)
    {
        // Cancels a pending auto-dismiss, so a mission shown within that second stays visible.
        CancelInvoke("DismissNotification");
        animator.SetBool("Complete", false);
        animator.SetBool("Enabled", true);
        // descriptionFormat receives currentValue as {0} and targetValue as {1}, so "{0}/{1}
        // JUMPS" reads 2/5 JUMPS.
        objectiveDescriptionText.text = string.Format(mission.descriptionFormat, mission.currentValue, mission.targetValue);
        objectiveRewardText.text = string.Format("{0} POINTS", mission.pointsRewardAmount);
    }

	public void UpdateNotificationProgress(Mission mission)
	{
		objectiveDescriptionText.text = string.Format(mission.descriptionFormat, mission.currentValue, mission.targetValue);

		if (mission.isComplete)
		{
			animator.SetBool("Complete", true);
            // Hides the notification one second after completion, unless EnableNotification
            // cancels it first.
            Invoke("DismissNotification", 1f);
        }
		else
		{
			animator.SetTrigger("Update");
		}
	}

	public void DismissNotification()
	{
		animator.SetBool("Complete", false);
		animator.SetBool("Enabled", false);
	}
}
