/*
 * Shows a song name and fires the Active animator trigger to display the notification.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Animator))]
public class BGMNotification : MonoBehaviour
{
	public Text songNameText;

	private Animator _animator;

	void Awake()
	{
		_animator = GetComponent<Animator>();
	}

	public void UpdateSongName(string songName)
	{
		songNameText.text = songName;
		_animator.SetTrigger("Active");
	}
}
