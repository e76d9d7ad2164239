/*
 * Collects initials through a text InputField. OpenGroup shows the group and focuses the field.
 * OnSubmit stores the field's text under LeaderboardInitials and closes with the OK callback,
 * while CloseGroupCancel closes with the fail callback.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;

public class LeaderboardInitialsGroup : MonoBehaviour
{
	public CanvasGroup canvasGroup;
	public InputField initialsInputField;
	public GameObject initialsInputFieldObject;

	private Action closeCallbackOk;
	private Action closeCallbackFail;

	public void OpenGroup(Action closeGroupCallbackOk = null, Action closeGroupCallbackFail = null)
	{
		// Null arguments keep the callbacks stored earlier.
		if (closeGroupCallbackOk != null)
		{
			closeCallbackOk = closeGroupCallbackOk;
		}

		if (closeGroupCallbackFail != null)
		{
			closeCallbackFail = closeGroupCallbackFail;
		}

		canvasGroup.alpha = 1f;
		canvasGroup.interactable = true;
		canvasGroup.blocksRaycasts = true;

		// Clearing first makes selecting the field take effect even if it was already selected.
		EventSystem.current.SetSelectedGameObject(null);
		EventSystem.current.SetSelectedGameObject(initialsInputFieldObject);
	}

	public void CloseGroupOk()
	{
		CloseGroup();

		if (closeCallbackOk != null)
		{
			closeCallbackOk();
		}
	}

	public void CloseGroupCancel()
	{
		CloseGroup();

		if (closeCallbackFail != null)
		{
			closeCallbackFail();
		}
	}

	private void CloseGroup()
	{
		canvasGroup.alpha = 0f;
		canvasGroup.interactable = false;
		canvasGroup.blocksRaycasts = false;
	}

	public void OnSubmit()
	{
		// Stores the text as typed, with no length or character check here.
		PlayerPrefs.SetString("LeaderboardInitials", initialsInputField.text);
		CloseGroupOk();
	}
}
