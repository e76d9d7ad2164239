/*
 * Plays a highlight clip when the button is hovered or selected and a click clip when it is
 * clicked, using the button's own AudioSource.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

[RequireComponent(typeof(AudioSource))]
[RequireComponent(typeof(Button))]
public class ButtonSFX : MonoBehaviour, ISelectHandler, IPointerEnterHandler, IPointerClickHandler
{
	public AudioClip highlightAudioClip;
	public AudioClip clickAudioClip;

	private Button _button;
	private AudioSource _audioSource;

	void Awake()
	{
		_button = GetComponent<Button>();
		_audioSource = GetComponent<AudioSource>();
		// A pointer click can reach both this listener and OnPointerClick, and each calls
		// PlaySound with the click clip.
		_button.onClick.AddListener(OnClick);
	}

	void OnClick()
	{
		PlaySound(clickAudioClip);
	}

	void PlaySound(AudioClip clip)
	{
		// A missing clip is skipped, so either clip can be left unset.
		if (_audioSource == null || clip == null)
		{
			return;
		}

		_audioSource.clip = clip;
		_audioSource.Play();
	}

	public void OnPointerEnter(PointerEventData eventData)
	{
		PlaySound(highlightAudioClip);
	}

	public void OnSelect(BaseEventData eventData)
	{
		PlaySound(highlightAudioClip);
	}

	public void OnPointerClick(PointerEventData eventData)
	{
		PlaySound(clickAudioClip);
	}
}
