/*
 * Lets a player pick three initials with a controller. Vertical input cycles the current slot
 * through allowedCharacters, Drift moves right, and Cancel moves left or closes the group. Update
 * reads input only while canvasGroup is interactable, which OpenGroup turns on and CloseGroup
 * turns off. Moving past the third slot enables and selects the submit button. OnSubmit joins the
 * three texts, stores them under LeaderboardInitials and runs the OK callback, while cancelling
 * from the first slot runs the fail callback.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class LeaderboardInitialsControllerGroup : MonoBehaviour
{
	public CanvasGroup canvasGroup;
	public Text[] nameEntryTexts;
	public Text highScoreNumberText;
	public Button submitButton;
	public RectTransform trianglesRectTransform;
	public AudioSource tickAudioSource;
	public AudioSource selectAudioSource;

	private Action closeCallbackOk;
	private Action closeCallbackFail;
	private string currentInitials;
	/// <summary>
	/// The slot being edited, from 0 to 2; Update clamps it at both ends.
	/// </summary>
	private int currentEntryIndex;
	float inputCooldown = 0.2f;
	/// <summary>
	/// Seconds left before another vertical step; it counts down with unscaled time, so slowed
	/// gameplay does not affect it.
	/// </summary>
	float currentInputCooldown = 0.2f;
	/// <summary>
	/// Position in allowedCharacters shown in the current slot; it wraps both ways, so stepping up
	/// from "?" shows "A".
	/// </summary>
	int currentLetterIndex = 0;
	string[] allowedCharacters = { "A", "B", "C", "D", "E", "F", "G", "H", "I", "J", "K", "L", "M", "N", "O", "P", "Q", "R", "S", "T", "U", "V", "W", "X", "Y", "Z", "1", "2", "3", "4", "5", "6", "7", "8", "9", "0", "!", "?" };
	void Update()
	{
		if (canvasGroup.interactable == false)
			return;

		currentInputCooldown -= Time.unscaledDeltaTime;

		// Holding the stick repeats a step every 0.2 seconds; the 0.6 threshold ignores small
		// tilts.
		if (Input.GetAxis("Vertical") >= 0.6f && currentInputCooldown <= 0f)
		{
			currentLetterIndex++;
			if (currentLetterIndex >= allowedCharacters.Length)
			{
				currentLetterIndex = 0;
			}
			nameEntryTexts[currentEntryIndex].text = allowedCharacters[currentLetterIndex];
			tickAudioSource.Play();

			currentInputCooldown = inputCooldown;
		}

		if (Input.GetAxis("Vertical") <= -0.6f && currentInputCooldown <= 0f)
		{
			currentLetterIndex--;
			if (currentLetterIndex < 0)
			{
				currentLetterIndex = allowedCharacters.Length - 1;
			}
			nameEntryTexts[currentEntryIndex].text = allowedCharacters[currentLetterIndex];
			tickAudioSource.Play();

			currentInputCooldown = inputCooldown;
		}

		if (Input.GetButtonDown("Drift"))
		{
			selectAudioSource.Play();
			currentEntryIndex++;

			// Drift on the third slot keeps the index at 2 and moves focus to the submit button.
			if(currentEntryIndex > 2)
			{
				currentEntryIndex = 2;
				submitButton.interactable = true;
				EventSystem.current.SetSelectedGameObject(null);
				EventSystem.current.SetSelectedGameObject(submitButton.gameObject);
			}
			else
			{
				// A slot still showing a dash takes the letter carried over from the previous
				// slot.
				if (nameEntryTexts[currentEntryIndex].text == "-")
				{
					nameEntryTexts[currentEntryIndex].text = allowedCharacters[currentLetterIndex];
				}
				// If the text is not in allowedCharacters, IndexOf gives -1, so the next up step
				// shows "A" and the next down step shows "?".
				currentLetterIndex = Array.IndexOf(allowedCharacters, nameEntryTexts[currentEntryIndex].text);

				Vector2 currentTextPosition = nameEntryTexts[currentEntryIndex].GetComponent<RectTransform>().anchoredPosition;
				// Only x follows the slot; the triangle marker keeps its height.
				Vector2 trianglesNewPosition = new Vector2(currentTextPosition.x, trianglesRectTransform.anchoredPosition.y);
				trianglesRectTransform.anchoredPosition = trianglesNewPosition;
			}
		}

		if (Input.GetButtonDown("Cancel"))
		{
			selectAudioSource.Play();
			currentEntryIndex--;
			EventSystem.current.SetSelectedGameObject(null);
			// Any step back disables submit until Drift passes the last slot again.
			submitButton.interactable = false;

			// Cancel on the first slot closes the group through the fail callback.
			if (currentEntryIndex < 0)
			{
				currentEntryIndex = 0;
				CloseGroupCancel();
				return;
			}

			currentLetterIndex = Array.IndexOf(allowedCharacters, nameEntryTexts[currentEntryIndex].text);
			Vector2 currentTextPosition = nameEntryTexts[currentEntryIndex].GetComponent<RectTransform>().anchoredPosition;
			Vector2 trianglesNewPosition = new Vector2(currentTextPosition.x, trianglesRectTransform.anchoredPosition.y);
			trianglesRectTransform.anchoredPosition = trianglesNewPosition;
		}
	}

	public void OpenGroup(Action closeGroupCallbackOk = null, Action closeGroupCallbackFail = null)
	{
		highScoreNumberText.text = string.Format("{0:n0}", PlayerPrefs.GetFloat("LocalHighScore"));
		submitButton.interactable = false;

		// Null arguments keep the callbacks from an earlier OpenGroup call instead of clearing
		// them.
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
		// Lets this group stay interactable even when a parent CanvasGroup is not.
		canvasGroup.ignoreParentGroups = true;

		EventSystem.current.SetSelectedGameObject(null);
	}

	public void CloseGroupOk()
	{
		// The group is closed before the callback runs.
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
		canvasGroup.ignoreParentGroups = false;
	}

	public void OnSubmit()
	{
		// Reads the texts as they are shown, so a slot that was never edited contributes whatever
		// text it holds.
		currentInitials = nameEntryTexts[0].text + nameEntryTexts[1].text + nameEntryTexts[2].text;
		PlayerPrefs.SetString("LeaderboardInitials", currentInitials);
		CloseGroupOk();
	}

	public string GetInitials()
	{
		return currentInitials;
	}
}
